/*
 * A header and content control that reports whether an object it is given has data. Setting
 * DataContextToCheck moves the collection-change subscription from the old value to the new one
 * and recomputes HasData right away. Each later change in a subscribed collection recomputes
 * HasData again through the shared Empty2BoolConverter.
 */
namespace Jalbebex.Common.WPF
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using Jalbebex.Common.WPF.Converters;

    public class DataContainer : HeaderedContentControl, INotifyPropertyChanged
    {
        /// <summary>
        /// A static field, so every DataContainer uses this one converter instance.
        /// </summary>
        public static Empty2BoolConverter Converter = new Empty2BoolConverter();
        public static DependencyProperty DataContextToCheckProperty = DependencyProperty.Register("DataContextToCheck", typeof(object), typeof(DataContainer), new FrameworkPropertyMetadata(OnDataContextToCheckChanged));

        public object DataContextToCheck
        {
            get
            {
                return GetValue(DataContextToCheckProperty);
            }

            set
            {
                SetValue(DataContextToCheckProperty, value);
            }
        }

        /// <summary>
        /// Old handlers are removed before new ones are added. The final Reset call recomputes
        /// HasData even when the new value is null or is not a collection.
        /// </summary>
        private static void OnDataContextToCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                var oldCol = e.OldValue as INotifyCollectionChanged;
                if (oldCol != null)
                {
                    oldCol.CollectionChanged -= ((DataContainer)d).CollectionChanged;
                }
            }
            // This is a reference comparison, so setting the same collection again does not add a
            // second handler.
            if (e.NewValue != null && e.NewValue != e.OldValue)
            {
                var newCol = e.NewValue as INotifyCollectionChanged;
                if (newCol != null)
                {
                    newCol.CollectionChanged += ((DataContainer)d).CollectionChanged;
                }
            }
            ((DataContainer)d).CollectionChanged(d, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public object HasData
        {
            get { return GetValue(HasDataProperty); }
            set { SetValue(HasDataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for HasData...
        public static DependencyProperty HasDataProperty =
            DependencyProperty.Register("HasData", typeof(bool), typeof(DataContainer), new PropertyMetadata(false));

        [SuppressMessage("Microsoft.Usage", "CA1801", Justification = "will be used later")]
        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The converter gets the whole DataContextToCheck, not sender or e, so any kind of
            // change re-evaluates the same object.
            var v = Converter.Convert(DataContextToCheck, typeof(bool), null, System.Globalization.CultureInfo.InvariantCulture);
            HasData = (bool)v;
        }

        static DataContainer()
        {
            // Makes WPF look up a theme style keyed to DataContainer instead of the
            // HeaderedContentControl style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataContainer), new FrameworkPropertyMetadata(typeof(DataContainer)));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
