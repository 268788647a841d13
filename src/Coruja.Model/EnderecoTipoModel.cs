/*
 * Declares an empty model type with no properties or behavior.
 */
namespace Coruja.Model
{
    public class EnderecoTipoModel
    {
    }
}
