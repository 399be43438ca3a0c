/*
 * Scrolls two background tiles downward together. Each cycle moves them one tile height over a
 * number of fixed steps. It then lifts the tile now at the bottom by two heights, placing it above
 * the other, and the roles swap.
 */
using UnityEngine;
using System.Collections;

public class gridLines : MonoBehaviour
{

    [SerializeField]
    private Transform[] grids;

    private float sizeY;

    private bool idx0Bottom;

    void Start()
    {
        idx0Bottom = true;
        StartCoroutine("Move");
        sizeY = grids[0].renderer.bounds.size.y;
    }

	IEnumerator Move() 
    {
        while (true)
        {

            // Integer division, with a floor of 10 steps. At wave 23, 23 / 5 = 4, which gives 500
            // − 8 = 492 steps. Higher waves use fewer steps and so scroll faster.
            int iteration = Mathf.Max(10, 500 - ((GameController.Instance.getTrueWaveNumber() / 5) * 2));
            //move down...
            int i = 0;
            while (i < iteration)
            {
                grids[0].Translate(new Vector3(0, -sizeY / iteration, 0));
                grids[1].Translate(new Vector3(0, -sizeY / iteration, 0));
                yield return new WaitForFixedUpdate();
                i++;
            }

            // idx0Bottom tracks which tile has just left the view. It flips after each jump.
            if (idx0Bottom)
            {
                grids[0].Translate(new Vector3(0, 2 * sizeY, 0));
            }
            else
            {
                grids[1].Translate(new Vector3(0, 2 * sizeY, 0));
            }

            idx0Bottom = !idx0Bottom;
        }
    }
	
}
