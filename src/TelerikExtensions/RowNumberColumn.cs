/*
 * Shows each row's 1-based position in the grid's Items as a text column. Numbers are computed
 * when a cell element is created. Once a DataControl is assigned, every Remove from its Items
 * refreshes the column so that later rows are renumbered.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    /// <summary>
    /// Колонка, отображающая порядковый номер строки
    /// </summary>
    public class RowNumberColumn : GridViewColumn
    {

        /// <summary>
        /// Создание элемента ячейки
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        public override FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
        {
            // Reuses the TextBlock already in the cell when there is one, instead of creating a
            // new element.
            var tb = cell.Content as TextBlock;
            if (tb == null)
            {
                tb = new TextBlock();
            }
            // IndexOf is 0-based, so the third item shows 3; an item not in Items gives -1 and
            // shows 0.
            tb.Text = $"{DataControl.Items.IndexOf(dataItem) + 1}";
            return tb;
        }

        /// <summary>
        /// Обработка событий изменения свойств (нужно для перестроения номеров при удалении)
        /// </summary>
        /// <param name="args"></param>
        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            if (args.PropertyName == "DataControl")
            {
                if (DataControl != null && DataControl.Items != null)
                {
                    // Only Remove triggers a refresh here.
                    DataControl.Items.CollectionChanged += (s, e) =>
                    {
                        if (e.Action == NotifyCollectionChangedAction.Remove)
                        { 
                            this.Refresh();
                        }
                    };
                }
            }
        }

    }
}
