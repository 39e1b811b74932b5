/*
 * Declares an exception type with the four standard constructors, including the protected one that
 * lets the serialization runtime rebuild it from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace SELLEREL.Droid
{
    [Serializable]
    internal class LatestVersionException : Exception
    {
        public LatestVersionException()
        {
        }

        public LatestVersionException(string message) : base(message)
        {
        }

        public LatestVersionException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected LatestVersionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
