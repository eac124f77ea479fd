using System.Windows.Interactivity;
using Telerik.Windows.Controls;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    /// <summary>
    /// Перехват событий RadDateTimePicker для корректного редактирования времени
    /// </summary>
    public class RadDateTimePickerBehaviour : Behavior<RadDateTimePicker>
    {
        /// <summary>
        /// Момент прикрепления поведения к элементу управления
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.ParseDateTimeValue += AssociatedObject_ParseDateTimeValue;
        }

        /// <summary>
        /// Only successful parses are written to SelectedValue. A failed parse leaves the previous
        /// date untouched.
        /// </summary>
        private void AssociatedObject_ParseDateTimeValue(object sender, ParseDateTimeEventArgs args)
        {
            // При недопустимых значениях стандартный контрол присваивает текущее
            // время. При редактировании даты, это вызывает побочный эффект и ниже
            // код протав этого.
            if (args.IsParsingSuccessful)
            {
                AssociatedObject.SelectedValue = args.Result;
            }
        }

        /// <summary>
        /// Момент отсоединения поведения
        /// </summary>
        protected override void OnDetaching()
        {
            AssociatedObject.ParseDateTimeValue -= AssociatedObject_ParseDateTimeValue;
            base.OnDetaching();
        }
    }
}
