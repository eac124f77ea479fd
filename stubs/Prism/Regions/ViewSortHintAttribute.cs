// Stand-in for Prism (Prism.Regions): only what this library and its programs call; see README.md.
namespace Prism.Regions
{
    using System;

    /// <summary>
    /// The key by which a region orders the views it shows.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ViewSortHintAttribute : Attribute
    {
        public ViewSortHintAttribute(string hint)
        {
            Hint = hint;
        }

        public string Hint { get; }
    }
}
