// Stand-in for the online backend (Parse) and its sign-in: users signed up in this run are kept in
// memory, with no network, and a user's fields save only once it is signed up.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseUser
    {
        static readonly Dictionary<string, ParseUser> users = new Dictionary<string, ParseUser>();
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
        /// Refused when the name is taken or a credential is blank; the new user is then the current
        /// one.
        /// </summary>
        public Task SignUpAsync()
        {
            if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password) || users.ContainsKey(Username))
            {
                return Task.FromException(new InvalidOperationException("sign-up refused for " + Username));
            }
            users[Username] = this;
            CurrentUser = this;
            return Task.CompletedTask;
        }

        public static Task<ParseUser> LogInAsync(string username, string password)
        {
            ParseUser user;
            if (!users.TryGetValue(username, out user) || user.Password != password)
            {
                return Task.FromException<ParseUser>(new InvalidOperationException("log-in refused for " + username));
            }
            CurrentUser = user;
            return Task.FromResult(user);
        }

        public Task SaveAsync()
        {
            if (Username == null || !users.ContainsKey(Username))
            {
                return Task.FromException(new InvalidOperationException("not signed up"));
            }
            return Task.CompletedTask;
        }
    }
}
