using UnityEngine;

namespace Soomla.Store.Example
{
    public enum StoreItem
    {
        TOKENS10,
        TOKENS50,
        TOKENUNLIMITED
    }

    /// <summary>
    /// Holds the token balance and the unlimited unlock, saved in PlayerPrefs, and hands purchases to
    /// the purchase service.
    /// </summary>
    public class GameStore : MonoBehaviour
    {
        private static GameStore instance;

        private bool processingBuy;

        /// <summary>
        /// First access creates the holder object, as SocialPlayerDetails.Instance does.
        /// </summary>
        public static GameStore Instance
        {
            get
            {
                if (!SocialGlobalVar.isIAPInstantiated)
                {
                    SocialGlobalVar.isIAPInstantiated = true;
                    return new GameObject("GLOBAL_GameStore").AddComponent<GameStore>();
                }
                return instance;
            }
        }

        /// <summary>
        /// A new player starts with full tokens.
        /// </summary>
        void Awake()
        {
            instance = this;
            GameObject.DontDestroyOnLoad(this.gameObject);
            SocialGlobalVar.tokens = PlayerPrefs.GetInt("Tokens", SocialGlobalVar.maxTokens);
            SocialGlobalVar.boughtUnlock = PlayerPrefs.GetInt("BoughtUnlock", 0) == 1;
            PurchaseService.Initialize(() => SocialGlobalVar.isIAPStoreInstantiated = true);
        }

        public void GiveToken(int amount)
        {
            SocialGlobalVar.tokens += amount;
            PlayerPrefs.SetInt("Tokens", SocialGlobalVar.tokens);
        }

        /// <summary>
        /// Nothing changes unless the purchase service answers paid.
        /// </summary>
        public void StartBuy(StoreItem item)
        {
            processingBuy = true;
            PurchaseService.Buy(item.ToString(), paid =>
            {
                if (paid)
                {
                    switch (item)
                    {
                        case StoreItem.TOKENS10:
                            GiveToken(10);
                            break;
                        case StoreItem.TOKENS50:
                            GiveToken(50);
                            break;
                        case StoreItem.TOKENUNLIMITED:
                            Unlock();
                            break;
                    }
                }
                processingBuy = false;
            });
        }

        public bool IsProcessingBuy()
        {
            return processingBuy;
        }

        public void StartRestore()
        {
            PurchaseService.Restore(owned =>
            {
                if (owned.Contains(StoreItem.TOKENUNLIMITED.ToString()))
                {
                    Unlock();
                }
            });
        }

        private void Unlock()
        {
            SocialGlobalVar.boughtUnlock = true;
            PlayerPrefs.SetInt("BoughtUnlock", 1);
        }
    }
}
