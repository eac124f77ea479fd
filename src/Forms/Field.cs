/*
 * Form field control whose header and content come from HeaderedContentControl, adding a label
 * text, a flag to hide it and a required flag. IsRequired is an inheriting attached property, so a
 * value set on a container flows down to the Fields inside it, and the static accessor pair lets
 * XAML set it on any element.
 */
using System.Windows;
using System.Windows.Controls;
using Jalbebex.SimpleLocalizer;

namespace Jalbebex.Common.WPF.Forms
{
    public class Field : HeaderedContentControl
    {
        public static DependencyProperty LabelProperty;
        public static DependencyProperty HideLabelProperty;
        public static DependencyProperty IsRequiredProperty;

        static Field()
        {
            LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(Field));
            HideLabelProperty = DependencyProperty.Register("HideLabel", typeof(bool), typeof(Field));
            // Registered as attached with Inherits, so a value set on any ancestor propagates down
            // the element tree unless overridden locally; the default is false.
            IsRequiredProperty = DependencyProperty.RegisterAttached("IsRequired", typeof(bool), typeof(Field),
                new FrameworkPropertyMetadata(
                                              false,
                                              FrameworkPropertyMetadataOptions.Inherits));
            // Makes WPF look up the default template by the Field type instead of
            // HeaderedContentControl's.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(Field),
                new FrameworkPropertyMetadata(typeof(Field)));
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public bool IsRequired
        {
            get { return (bool)GetValue(IsRequiredProperty); }
            set { SetValue(IsRequiredProperty, value); }
        }

        public bool HideLabel
        {
            get { return (bool)GetValue(HideLabelProperty); }
            set { SetValue(HideLabelProperty, value); }
        }

        /// <summary>
        /// Used by XAML for the attached form, e.g. on a panel holding several fields.
        /// </summary>
        public static void SetIsRequired(DependencyObject d, bool value)
        {
            d.SetValue(IsRequiredProperty, value);
        }

        public static bool GetIsRequired(DependencyObject d)
        {
            return (bool)d.GetValue(IsRequiredProperty);
        }
    }
}
