/*
 * Mirrors the value of a Telerik grid's current cell into the CurrentCellValue dependency
 * property. Attaching subscribes to the grid's CurrentCellChanged event and detaching
 * unsubscribes, and each change copies the new current cell's Value.
 */
using System.Windows;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Jalbebex.Common.WPF.TelerikExtensions.Behaviors
{
    public class CurrentCellValueBindingBehavior : Behavior<GridViewDataControl>
    {
        /// <summary>
        /// Registered with default metadata, so the value starts as null.
        /// </summary>
        private static readonly DependencyProperty CurrentCellValueProperty =
      DependencyProperty.Register("CurrentCellValue", typeof(object),
      typeof(CurrentCellValueBindingBehavior), new PropertyMetadata());

        public object CurrentCellValue
        {
            get
            {
                return this.GetValue(CurrentCellValueProperty);
            }
            set
            {
                this.SetValue(CurrentCellValueProperty, value);
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.CurrentCellChanged += OnCurrentCellChanged;
        }
        protected override void OnDetaching()
        {
            base.OnDetaching();
          
            this.AssociatedObject.CurrentCellChanged -= OnCurrentCellChanged;
        }
        private void OnCurrentCellChanged(object sender, GridViewCurrentCellChangedEventArgs e)
        {
            // When the grid has no current cell, the property keeps the last value it was given
            // rather than going back to null.
            if (this.AssociatedObject.CurrentCell != null)
            {
                this.CurrentCellValue = this.AssociatedObject.CurrentCell.Value;
            }
        }
    }
}
