using System.Collections.Generic;

namespace Utility.Comunication
{
    /// <summary>
    /// Result of a data or server call, with the errors that came up on the way.
    /// </summary>
    public class MessageResponse<T>
    {
        public MessageResponse()
        {
            this.Exceptions = new List<MessageResponseException>();
        }

        public T Result { get; set; }
        public List<MessageResponseException> Exceptions { get; set; }

        public bool HasErrors()
        {
            return this.Exceptions.Count > 0;
        }
    }
}
