namespace Jalbebex.Common.Mvvm
{
    /// <summary>
    /// Describes one grid grouping that RadGroupingBinding builds.
    /// </summary>
    public class GroupDefinition
    {
        public string Member { get; set; }
        public object Display { get; set; }
    }
}
