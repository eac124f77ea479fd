using Jalbebex.Common.Infrastructure;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    /// <summary>
    /// Where grids keep their column order and visibility, by storage key and header text. The
    /// program registers its implementation with the ServiceLocator.
    /// </summary>
    public interface IRadGridViewSettingsStorage
    {
        SerializableDictionary<string, SerializableDictionary<string, int>> ColumnOrderStorage { get; set; }

        SerializableDictionary<string, SerializableDictionary<string, bool>> ColumnVisibilityStorage { get; set; }
    }
}
