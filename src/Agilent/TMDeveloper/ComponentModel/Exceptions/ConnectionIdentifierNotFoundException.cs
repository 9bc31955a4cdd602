using System;

using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Thrown when a connection type cannot find a identification within a connection object
    /// </summary>
    [Serializable]
    public class ConnectionIdentifierNotFoundException : ConnectionException
    {
        /// <summary>
        ///Derived version of ISerializable constructor
        /// </summary>
        /// <param name="info">SerializationInfo. The System.Runtime.Serialization.SerializationInfo object holding the serialized 
        /// object data about the Connection Exception exception  being thrown.</param>
        /// <param name="context">StreamingContext	The System.Runtime.Serialization.StreamingContext object
        /// containing contextual information about the source or destination of the exception.</param>
        protected ConnectionIdentifierNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Parameterless Constructor
        /// </summary>
        public ConnectionIdentifierNotFoundException()
        {
        }

        /// <summary>
        /// Constructor with Message
        /// </summary>
        /// <param name="msg">Accompanying message with exception</param>
        public ConnectionIdentifierNotFoundException(string msg) : base(msg)
        {
        }

        /// <summary>
        /// Constructor with message and inner exception
        /// </summary>
        /// <param name="msg">Accompanying message with exception</param>
        /// <param name="inner">Inner exception</param>
        public ConnectionIdentifierNotFoundException(string msg, Exception inner) : base(msg, inner)
        {
        }
    }
}
