/*
 * A plain settings bag for one grid column: every property can be set, and nothing is validated
 * here.
 */
using System.Windows;
using System.Windows.Data;

namespace Jalbebex.Common.Mvvm
{
    /// <summary>
    /// Describes one grid column that RadColumnsBinding builds.
    /// </summary>
    public class ColumnDefinition
    {
        public string UniqueName { get; set; }
        public Binding DataMemberBinding { get; set; }
        public string HeaderCellResourceName { get; set; }
        public object Header { get; set; }
        public TextAlignment HeaderTextAlignment { get; set; }
        public bool IsFilterable { get; set; }
        public bool IsGroupable { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsResizable { get; set; }
        public bool IsSorteable { get; set; }
        /// <summary>
        /// Defaults to false like the other flags, so MainViewModel sets it to true explicitly.
        /// </summary>
        public bool IsVisible { get; set; }
        /// <summary>
        /// Starts at positive infinity, meaning no upper width limit, while Width starts at 0.
        /// </summary>
        public double MaxWidth { get; set; } = double.PositiveInfinity;
        public string CellTemplateName { get; set; }
        public string CellEditTemplateName { get; set; }
        public object Tag { get; set; }
        public double Width { get; set; }
    }
}
