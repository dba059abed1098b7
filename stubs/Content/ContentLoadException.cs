// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Content): not XNA itself; holds only what this game calls.
using System;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException() { }
        public ContentLoadException(string message) : base(message) { }
        public ContentLoadException(string message, Exception innerException) : base(message, innerException) { }
    }
}
