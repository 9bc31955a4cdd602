using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Base of the exceptions that connection modules throw
    /// </summary>
    [Serializable]
    public class ConnectionException : Exception
    {
        /// <summary>
        /// Serialization constructor
        /// </summary>
        protected ConnectionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Parameterless Constructor
        /// </summary>
        public ConnectionException()
        {
        }

        /// <summary>
        /// Constructor with Message
        /// </summary>
        public ConnectionException(string msg) : base(msg)
        {
        }

        /// <summary>
        /// Constructor with message and inner exception
        /// </summary>
        public ConnectionException(string msg, Exception inner) : base(msg, inner)
        {
        }
    }

    /// <summary>
    /// Thrown when asset data that a connection needs is not present
    /// </summary>
    [Serializable]
    public class RequiredAssetDataNotPresentException : ConnectionException
    {
        public RequiredAssetDataNotPresentException(string msg) : base(msg)
        {
        }
    }

    /// <summary>
    /// Thrown when an asset descriptor is not of the type a connection needs
    /// </summary>
    [Serializable]
    public class IncompatibleTypeException : ConnectionException
    {
        public IncompatibleTypeException(string msg) : base(msg)
        {
        }
    }

    /// <summary>
    /// Thrown when a connection is asked about its connected path while none is connected
    /// </summary>
    [Serializable]
    public class ConnectionNotEstablishedException : ConnectionException
    {
        public ConnectionNotEstablishedException(string msg) : base(msg)
        {
        }
    }
}
