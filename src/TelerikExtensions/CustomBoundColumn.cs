using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    /// <summary>
    /// Grid column whose cell and edit elements can come from named data templates looked up from
    /// the cell's resources; CellWidth and CellHeight are not read by the code here.
    /// </summary>
    public class CustomBoundColumn : GridViewDataColumn
    {
        public double CellWidth { get; set; }

        public double CellHeight { get; set; }

        public string TemplateName { get; set; }

        public string CellEditTemplateName { get; set; }

        public override FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
        {
            FrameworkElement element;

            // An empty or null TemplateName falls back to the standard cell element.
            if (string.IsNullOrEmpty(TemplateName))
            {
                element = base.CreateCellElement(cell, dataItem);
            }
            else
            {
                element = new ContentControl
                {
                    ContentTemplate = (DataTemplate)cell.FindResource(TemplateName)
                };
            }

            // The binding is set whichever branch built the element, so the template receives the
            // bound member value as its content, sourced directly from the row item. A column with
            // no member binding gets none.
            if (DataMemberBinding?.Path != null)
            {
                element.SetBinding(ContentControl.ContentProperty, new Binding(DataMemberBinding.Path.Path) { Source = dataItem });
            }
            return element;
        }

        public override FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
        {
            FrameworkElement element;

            // Same rule as display cells: no edit template name means the base editor is used.
            if (String.IsNullOrEmpty(CellEditTemplateName))
            {
                element = base.CreateCellEditElement(cell, dataItem);
            }
            else
            {
                element = new ContentControl
                {
                    ContentTemplate = (DataTemplate)cell.FindResource(CellEditTemplateName)
                };

            }
            // The binding here is two-way, so edits made to the content reach the item.
            if (DataMemberBinding?.Path != null)
            {
                element.SetBinding(ContentControl.ContentProperty, new Binding(DataMemberBinding.Path.Path) { Source = dataItem, Mode = BindingMode.TwoWay });
            }
            return element;
        }
    }
}
