namespace Jalbebex.Common.Entities
{
    /// <summary>
    /// An entity with a name to show to the user.
    /// </summary>
    public interface IHasDisplayName
    {
        string DisplayName { get; }
    }
}
