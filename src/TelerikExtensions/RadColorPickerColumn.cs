/*
 * Defines a grid column for color values. In view mode each cell shows a small round swatch,
 * filled from the bound value through ColorToBrushConverter. In edit mode it shows a
 * RadColorPicker bound two-way to the same member and using the column's MainPalette, next to a
 * button that sets the color to Transparent. Both elements build their bindings from the path
 * string of DataMemberBinding, so the column needs DataMemberBinding set with a path.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    /// <summary>
    /// Класс колонки для выбора цвета
    /// </summary>
    public class RadColorPickerColumn : GridViewBoundColumnBase
    {
        /// <summary>
        /// Главная палитра
        /// </summary>
        public static readonly DependencyProperty MainPaletteProperty = DependencyProperty.Register("MainPalette", typeof(ColorPreset), typeof(RadColorPickerColumn), new PropertyMetadata(null));

        /// <summary>
        /// Главная палитра
        /// </summary>
        public ColorPreset MainPalette
        {
            get { return (ColorPreset)GetValue(MainPaletteProperty); }
            set { SetValue(MainPaletteProperty, value); }
        }

        /// <summary>
        /// Создание элемента в ячейке
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        public override FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
        {
            var b = new Border();

            // Only the path is reused, not the rest of DataMemberBinding. With no source set, the
            // binding resolves against the Border's DataContext. OneTime means later changes to
            // the value do not repaint the swatch until the cell element is created again.
            var binding = new Binding(this.DataMemberBinding.Path.Path)
            {
                Mode = BindingMode.OneTime,
                Converter = new ColorToBrushConverter()
            };

            b.SetBinding(Border.BackgroundProperty, binding);
            b.Width = 14;
            b.Height = 14;
            // A radius of half the 14 by 14 size makes the swatch a circle.
            b.CornerRadius = new CornerRadius(7);
            return b;
        }

        /// <summary>
        /// Создание элемента для редактирования ячейки
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        public override FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
        {
            var stackPanel = new StackPanel { Orientation = Orientation.Horizontal };
            var element = new RadColorPicker();

            // Tells the base column that the picker's SelectedColor is the property holding the
            // edited value.
            this.BindingTarget = RadColorPicker.SelectedColorProperty;
            element.MainPalette = this.MainPalette;

            var binding = this.CreateValueBinding();
            element.SetBinding(RadColorPicker.SelectedColorProperty, binding);
            var resetButton = new Button();
            resetButton.ToolTip = "Сбросить цвет";
            resetButton.Padding = new Thickness(5);
            resetButton.Margin = new Thickness(2, 2, 2, 2);

            // Because the picker's binding is two-way with PropertyChanged updates, the
            // Transparent value reaches the data item at once.
            resetButton.Click += (sender, args) =>
             {
                 element.SetValue(RadColorPicker.SelectedColorProperty, Colors.Transparent);
             };
            // FindResource throws when no IconSmall resource can be found from the application.
            var icon = new TextBlock()
            {
                Text="\xF00D",
                Style = Application.Current.FindResource("IconSmall") as Style
            };
            resetButton.Content = icon;
            stackPanel.Children.Add(element);
            stackPanel.Children.Add(resetButton);
            return stackPanel;
        }

        /// <summary>
        /// Создание Binding для свойства
        /// </summary>
        /// <returns></returns>
        private Binding CreateValueBinding()
        {
            // Every color the user picks is written to the data item immediately; exceptions
            // thrown by the setter become validation errors and raise the Validation.Error event.
            Binding b = new Binding();
            b.Mode = BindingMode.TwoWay;
            b.NotifyOnValidationError = true;
            b.ValidatesOnExceptions = true;
            b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            b.Path = new PropertyPath(this.DataMemberBinding.Path.Path);
            return b;
        }

        /// <summary>
        /// Копирование свойств из другой колонки
        /// </summary>
        /// <param name="source"></param>
        public override void CopyPropertiesFrom(GridViewColumn source)
        {
            // Only another RadColorPickerColumn supplies a palette; for other column types just
            // the base properties are copied.
            base.CopyPropertiesFrom(source);
            var column = source as RadColorPickerColumn;
            if (column != null)
            {
                this.MainPalette = column.MainPalette;
            }
        }
    }
}
