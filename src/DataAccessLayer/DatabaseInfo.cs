/*
 * Carries one database connection's settings: the server, the database, and either Windows sign-in
 * or a user name and password.
 */
namespace DataAccessLayer
{
    public class DatabaseInfo
    {
        public string ServerName { get; set; }

        public bool WindowsAuthentication { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string DatabaseName { get; set; }
    }
}
