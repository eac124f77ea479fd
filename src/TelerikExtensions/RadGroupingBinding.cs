/*
 * Mirrors an attached ObservableCollection of GroupDefinition objects as the group descriptors of
 * a Telerik grid. Setting the collection clears the grid's group descriptors and unhooks the old
 * collection through the handler stored in a second attached property. It then hooks a new handler
 * bound to this grid and adds one GroupDescriptor per definition. Later Add notifications append
 * descriptors, Remove notifications delete them by Member, and other actions leave grouping
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Jalbebex.Common.Mvvm;
using Telerik.Windows;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    public class RadGroupingBinding
    {
        private static readonly DependencyProperty GroupsCollectionProperty =
            DependencyProperty.RegisterAttached("GroupsCollection",
                typeof (ObservableCollection<GroupDefinition>),
                typeof (RadGroupingBinding),
                new PropertyMetadata(OnGroupingCollectionChanged));

        private static void OnGroupingCollectionChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var gdc = o as GridViewDataControl;
            if (gdc == null)
            {
                // Unlike the column binding, a wrong target type throws here instead of being
                // ignored.
                throw new ArgumentException("GroupingBinding can be only attached to GridViewDataControl control");
            }
            // Every descriptor on the grid is removed, not only those built from the old
            // collection.
            gdc.GroupDescriptors.Clear();
            if (e.OldValue != null)
            {
                var oldNotify = e.OldValue as ObservableCollection<GroupDefinition>;
                if (oldNotify != null)
                {
                    oldNotify.CollectionChanged -= (NotifyCollectionChangedEventHandler)o.GetValue(CollectionHandlerProperty);
                }
            }
            if (e.NewValue == null)
                return;
            var notify = e.NewValue as ObservableCollection<GroupDefinition>;
            if (notify == null)
                return;
            // The handler passes this grid on as the sender, so later changes reach it.
            NotifyCollectionChangedEventHandler handler = (sender, args) => collection_CollectionChanged(o, args);
            // Stored per grid so the same delegate instance can be unhooked when the collection is
            // replaced.
            o.SetValue(CollectionHandlerProperty, handler);
            notify.CollectionChanged += handler;
            foreach (var groupDefinition in notify)
            {
                gdc.GroupDescriptors.Add(BuildGroupDescriptor(groupDefinition));
            }
        }

        private static readonly DependencyProperty CollectionHandlerProperty =
            DependencyProperty.RegisterAttached("CollectionHandler", typeof(NotifyCollectionChangedEventHandler), typeof(RadGroupingBinding));

        private static void collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var gdc = sender as GridViewDataControl;
            if (gdc == null)
                return;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (GroupDefinition groupDefinition in e.NewItems)
                    {
                        gdc.GroupDescriptors.Add(BuildGroupDescriptor(groupDefinition));
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removes only the first GroupDescriptor whose Member equals the definition's,
                    // and OfType passes over descriptors of other types. The break is needed:
                    // continuing the foreach over GroupDescriptors right after removing from it
                    // would throw.
                    foreach (GroupDefinition groupDefinition in e.OldItems)
                    {
                        foreach (
                            var descriptor in
                                gdc.GroupDescriptors.OfType<GroupDescriptor>())
                        {
                            // An ordinal string equality on Member.
                            if (descriptor.Member == groupDefinition.Member)
                            {
                                gdc.GroupDescriptors.Remove(descriptor);
                                break;
                            }
                        }
                    }
                    break;
            }

        }


        private static IGroupDescriptor BuildGroupDescriptor(GroupDefinition grp)
        {
            // Display becomes DisplayContent, the content shown for the group.
            var gd = new GroupDescriptor { Member = grp.Member };
            gd.DisplayContent = grp.Display;
            return gd;
        }



        /// <summary>
        /// Accessors through which XAML reaches the private attached property.
        /// </summary>
        public static void SetGroupsCollection(DependencyObject o, ObservableCollection<GroupDefinition> value)
        {
            o.SetValue(GroupsCollectionProperty, value);
        }

        public static ObservableCollection<GroupDefinition> GetGroupsCollection(DependencyObject o)
        {
            return o.GetValue(GroupsCollectionProperty) as ObservableCollection<GroupDefinition>;
        }
    }
}
