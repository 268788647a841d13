/*
 * Carries one error as text inside a MessageResponse; the parameterless constructor leaves
 * Description null.
 */
namespace Utility.Comunication
{
    public class MessageResponseException
    {
        public MessageResponseException()
        {
        }

        public MessageResponseException(string description)
        {
            this.Description = description;
        }

        public string Description { get; set; }
    }
}
