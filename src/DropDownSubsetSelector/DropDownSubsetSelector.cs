namespace Jalbebex.Common.WPF.DropDownSubsetSelector
{
    /// <summary>
    /// Кастомный контрол, который позволяет выбрать несколько элементов из коллекции
    /// </summary>
    public class DropDownSubsetSelector : DropDownSubsetSelectorBase
    {
    }
}
