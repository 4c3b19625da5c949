/*
 * Holds the shape of a successful login response, which carries a ticket string.
 */
namespace MiroTro.Struct.API.Game
{
    public class Auth
    {
        public class APIAuthLoginSuccess
        {
            public string ticket { get; set; }
        }
    }
}
