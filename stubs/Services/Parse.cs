// Stand-in for the online backend (Parse) and its sign-in, with no network: the users signed up and
// the fields saved for them are kept in ParseUsers.txt beside the program, so a later run logs in.
// A user's fields save only once it is signed up.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseUser
    {
        static readonly string path = Path.Combine(AppContext.BaseDirectory, "ParseUsers.txt");
        readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public static ParseUser CurrentUser { get; private set; }
        public string Username { get; set; }
        public string Password { get; set; }

        public object this[string key]
        {
            get { return fields[key]; }
            set { fields[key] = value; }
        }

        /// <summary>
        /// The stored users by name; a line holds the name, the password, then each field's key and
        /// value, split by tabs.
        /// </summary>
        static Dictionary<string, string[]> Stored()
        {
            Dictionary<string, string[]> users = new Dictionary<string, string[]>();
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] words = line.Split('\t');
                    if (words.Length > 1) users[words[0]] = words;
                }
            }
            return users;
        }

        void Store(Dictionary<string, string[]> users)
        {
            List<string> words = new List<string>() { Username, Password };
            foreach (KeyValuePair<string, object> f in fields)
            {
                words.Add(f.Key);
                words.Add(f.Value.ToString());
            }
            users[Username] = words.ToArray();
            List<string> lines = new List<string>();
            foreach (string[] u in users.Values) lines.Add(string.Join("\t", u));
            File.WriteAllLines(path, lines);
        }

        /// <summary>
        /// Refused when the name is taken or a credential is blank; the new user is then the current
        /// one.
        /// </summary>
        public Task SignUpAsync()
        {
            Dictionary<string, string[]> users = Stored();
            if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password) || users.ContainsKey(Username))
            {
                return Task.FromException(new InvalidOperationException("sign-up refused for " + Username));
            }
            Store(users);
            CurrentUser = this;
            return Task.CompletedTask;
        }

        public static Task<ParseUser> LogInAsync(string username, string password)
        {
            string[] words;
            if (!Stored().TryGetValue(username, out words) || words[1] != password)
            {
                return Task.FromException<ParseUser>(new InvalidOperationException("log-in refused for " + username));
            }
            ParseUser user = new ParseUser() { Username = username, Password = password };
            for (int i = 2; i + 1 < words.Length; i += 2) user.fields[words[i]] = words[i + 1];
            CurrentUser = user;
            return Task.FromResult(user);
        }

        public Task SaveAsync()
        {
            Dictionary<string, string[]> users = Stored();
            if (Username == null || !users.ContainsKey(Username))
            {
                return Task.FromException(new InvalidOperationException("not signed up"));
            }
            Store(users);
            return Task.CompletedTask;
        }
    }
}
