/*
 * Modal dialog that lists the grid columns whose visibility the user may manage. It makes itself
 * the data context of its root element so that the markup can bind to Columns. The OK button asks
 * GridViewEx to persist the visibility and then closes the dialog with a true result.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Jalbebex.Common.WPF.ModalDialogEx;
using Telerik.Windows.Controls;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public partial class RadGridViewColumnSelectorDialog : DialogWindow
    {
        private readonly RadGridView gridView;

        public IEnumerable Columns
        {
            get
            {
                // Evaluated lazily on each enumeration, so it reflects the grid's current columns
                // and their flags.
                foreach (GridViewColumn c in this.gridView.Columns)
                {
                    if (GridViewEx.GetCanUserManageVisibility(c))
                        yield return c;
                }
            }
        }

        public RadGridViewColumnSelectorDialog(RadGridView gridView)
        {
            this.InitializeComponent();
            this.gridView = gridView;
            this.root.DataContext = this;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            GridViewEx.PersistColumnsVisibilityIfNeeded(this.gridView);
            this.DialogResult = true;
        }
    }
}
