// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Content): not XNA itself; holds only what this game calls.
using System;

namespace Microsoft.Xna.Framework.Content
{
    /// <summary>Marks a field for the content reader; SharedResource fields hold an asset name.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class ContentSerializerAttribute : Attribute
    {
        public ContentSerializerAttribute() { }
        public bool SharedResource { get; set; }
    }
}
