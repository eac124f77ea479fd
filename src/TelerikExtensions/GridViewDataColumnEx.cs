using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    public class GridViewDataColumnEx : GridViewDataColumn
    {
        public override FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
        {
            FrameworkElement returnValue = null;
            if (CellTemplate == null)
            {
                returnValue = base.CreateCellElement(cell, dataItem);
            }
            else 
            {
                // The custom template gets the bound member value as content, not the whole row
                // item.
                returnValue = new ContentControl
                                  {
                                      ContentTemplate = this.CellTemplate
                                  };
            }
            // Content is bound directly to the item's member path, bypassing the column's binding
            // converter and other settings. With no binding or path the element keeps whatever the
            // base or template gave it.
            if (DataMemberBinding?.Path != null)
                returnValue.SetBinding(ContentControl.ContentProperty, new Binding(DataMemberBinding.Path.Path) { Source = dataItem });
            return returnValue;
        }

        public override FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
        {
            FrameworkElement returnValue = null;
            if (CellEditTemplate == null)
            {
                returnValue = base.CreateCellEditElement(cell, dataItem);
            }
            else
            {
                // Edit cells use the same scheme, with a two-way binding so that edits reach the
                // item.
                returnValue = new ContentControl
                {
                    ContentTemplate = this.CellEditTemplate
                };
            }
            if (DataMemberBinding?.Path != null)
                returnValue.SetBinding(ContentControl.ContentProperty, new Binding(DataMemberBinding.Path.Path) { Source = dataItem, Mode = BindingMode.TwoWay });
            return returnValue;
        }
    }
}
