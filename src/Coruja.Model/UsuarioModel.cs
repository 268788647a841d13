/*
 * Holds the logged-in user's Login, Cnpj and IsAdmin values, with no behavior.
 */
namespace Coruja.Model
{
    public class UsuarioModel
    {
        public string Login { get; set; }
        public string Cnpj { get; set; }
        public bool IsAdmin { get; set; }
    }
}
