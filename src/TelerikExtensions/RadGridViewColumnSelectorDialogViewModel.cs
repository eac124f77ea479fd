/*
 * Confirm-dialog view model that lets the user toggle the visibility of a grid's manageable
 * columns without touching the columns directly. The constructor copies each such column and its
 * IsVisible into a wrapper, and the dialog edits the wrappers. Nothing reaches the grid until
 * TransferVisibilityToRealColumns copies the flags back.
 */
using System.Collections.ObjectModel;
using Jalbebex.Common.Mvvm.Dialogs;
using Telerik.Windows.Controls;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    public class RadGridViewColumnSelectorDialogViewModel : ConfirmDialogViewModel
    {
        private readonly RadGridView _gridView;
        private ObservableCollection<ColumnWrapper> _columnWrappers;

        public ObservableCollection<ColumnWrapper> ColumnWrappers
        {
            get { return (_columnWrappers ??  (_columnWrappers = new ObservableCollection<ColumnWrapper>())); }
        }

        public class ColumnWrapper
        {
            /// <summary>
            /// A plain auto-property with no change notification, so the copy taken at construction
            /// is never refreshed from the column.
            /// </summary>
            public bool IsVisible { get; set; }
            public GridViewColumn Column { get; set; }
        }

        public RadGridViewColumnSelectorDialogViewModel(RadGridView gridView, string title, string message, string btnOkText, string btnCancelText) : base(title, message, btnOkText, btnCancelText, null)
        {
            _gridView = gridView;

            InitializeCollection();
        }

        private void InitializeCollection()
        {
            foreach (GridViewColumn c in _gridView.Columns)
            {
                if (GridViewEx.GetCanUserManageVisibility(c))
                {
                    ColumnWrappers.Add(new ColumnWrapper()
                    {
                        IsVisible = c.IsVisible,
                        Column = c
                    });
                }
            }
        }

        /// <summary>
        /// Writes each wrapper's flag to its column, unchanged ones included.
        /// </summary>
        public void TransferVisibilityToRealColumns()
        {
            foreach (ColumnWrapper wrapper in ColumnWrappers)
            {
                wrapper.Column.IsVisible = wrapper.IsVisible;
            }
        }
    }
}
