/*
 * A WPF tree view that wraps every item of its ItemsSource in a GenericTreeNode, or in a
 * GenericFilterableTreeNodeV2 when filtering is on. A coerce callback on ItemsSource builds the
 * nodes, so the control displays that node collection rather than the caller's data. Selection is
 * kept as a list of payloads in SelectedItems. Checking a node adds or removes its payload, and
 * changes to the list set each node's IsChecked again; the isSelfUpdating flag keeps these two
 * paths from feeding back into each other. SelectedItem reads the first payload in that list, and
 * writing it replaces the list contents. A filtering pattern is applied on a worker thread that
 * collapses the filterable roots and expands them down to nodes whose names match, up to a count
 * limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Specialized;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Jalbebex.Common.Mvvm.ViewModels;
using Jalbebex.SimpleLocalizer;
using Jalbebex.Common.WPF.Controls;

namespace Jalbebex.Common.WPF.TreeView
{
    public class TreeViewV3: System.Windows.Controls.TreeView
    {
        /// <summary>
        /// In single-select mode, records that one node has already been flagged
        /// IsInitiallySelected during the current marking pass. It is reset whenever the selection
        /// list or the node tree changes, so the first checked node is flagged again.
        /// </summary>
        private bool wasInitialSelectionDone = false;
        /// <summary>
        /// Nodes for the top-level items. Coercion makes this collection the effective ItemsSource.
        /// It stays null until ItemsSource is first set, and several methods use that null as "no
        /// tree yet".
        /// </summary>
        protected ObservableCollection<GenericTreeNode> rootNodes;
        /// <summary>
        /// Holds every node created during the last build. Children are added before their parent
        /// because registration happens after recursion. UpdateSelectedItems uses a non-null value
        /// here as its check that a tree exists.
        /// </summary>
        private List<GenericTreeNode> allNodes;

        /// <summary>
        /// Read only when a node is constructed, so changing it affects only nodes built
        /// afterwards.
        /// </summary>
        private bool expandParentOnCheck = true;
        public bool ExpandParentOnCheck
        {
            get { return this.expandParentOnCheck; }
            set { this.expandParentOnCheck = value; }
        }

        /// <summary>
        /// Cap on expansions made by one filtering pass. ExpandUntillFirstMatchedRecursively
        /// ignores it for patterns longer than five characters.
        /// </summary>
        private int maxNumOfExpanded = 20;
        public int MaxNumOfExpanded
        {
            get { return this.maxNumOfExpanded; }
            set { this.maxNumOfExpanded = value; }
        }

        #region Constructor

        /// <summary>
        /// Also hooks the base control's SelectedItemChanged event, so a node the user selects is
        /// turned into a SelectedItem payload.
        /// </summary>
        public TreeViewV3()
        {
            // Each tree gets its own list; the property's default list would be shared by all
            // trees.
            this.SetCurrentValue(SelectedItemsProperty, new ArrayList(20));
            this.SelectedItemChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(TreeViewV3_SelectedItemChanged);
        }

        #endregion

        #region AreParentsCheckedRecursively Property

        /// <summary>
        /// Passed to each node's constructor when it is built. Changing it later has no effect
        /// until ItemsSource is coerced again.
        /// </summary>
        public bool AreParentsCheckedRecursively
        {
            get { return (bool)GetValue(AreParentsCheckedRecursivelyProperty); }
            set { SetValue(AreParentsCheckedRecursivelyProperty, value); }
        }

        /// <summary>
        /// AreParentsCheckedRecursivelyProperty
        /// </summary>
        public static readonly DependencyProperty AreParentsCheckedRecursivelyProperty =
            DependencyProperty.Register("AreParentsCheckedRecursively", typeof(bool), typeof(TreeViewV3),
                                        new PropertyMetadata(false));

        #endregion

        #region AreChildrenCheckedRecursively Property

        /// <summary>
        /// Besides being passed to nodes, this stops UpdateNodeSelectionRecursively from descending
        /// into the children of a checked node.
        /// </summary>
        public bool AreChildrenCheckedRecursively
        {
            get { return (bool)GetValue(AreChildrenCheckedRecursivelyProperty); }
            set { SetValue(AreChildrenCheckedRecursivelyProperty, value); }
        }

        /// <summary>
        /// AreChildrenCheckedRecursivelyProperty
        /// </summary>
        public static readonly DependencyProperty AreChildrenCheckedRecursivelyProperty =
            DependencyProperty.Register("AreChildrenCheckedRecursively", typeof(bool), typeof(TreeViewV3),
                                        new PropertyMetadata(false));

        #endregion

        #region WithCheckAll Property

        /// <summary>
        /// Da li ce se napraviti parent cvor (check all)
        /// </summary>
        public bool WithCheckAll
        {
            // When true, InitializeInnerTree puts all items under one CheckAllGroup root. That
            // group's payload is never added to SelectedItems.
            get { return (bool)GetValue(WithCheckAllProperty); }
            set { SetValue(WithCheckAllProperty, value); }
        }

        /// <summary>
        /// WithCheckAllProperty
        /// </summary>
        public static readonly DependencyProperty WithCheckAllProperty =
            DependencyProperty.Register("WithCheckAll", typeof(bool), typeof(TreeViewV3),
                                        new PropertyMetadata(false));

        #endregion

        #region IsMultiSelectEnabled Property

        /// <summary>
        /// When false, a click replaces SelectedItem and the first checked node is flagged
        /// IsInitiallySelected. When true, a rebuild caused by a filter change does not restore the
        /// previous selection.
        /// </summary>
        public bool IsMultiSelectEnabled
        {
            get { return (bool)GetValue(IsMultiSelectEnabledProperty); }
            set { SetValue(IsMultiSelectEnabledProperty, value); }
        }

        /// <summary>
        /// IsMultiSelectEnabledProperty
        /// </summary>
        public static readonly DependencyProperty IsMultiSelectEnabledProperty =
            DependencyProperty.Register("IsMultiSelectEnabled", typeof(bool), typeof(TreeViewV3),
                                        new PropertyMetadata(false));

        #endregion

        #region IsSingleItemSelectionForced Property

        /// <summary>
        /// Matters only in multi-select mode: a click there still replaces the whole selection
        /// through SelectedItem.
        /// </summary>
        public bool IsSingleItemSelectionForced
        {
            get { return (bool)GetValue(IsSingleItemSelectionForcedProperty); }
            set { SetValue(IsSingleItemSelectionForcedProperty, value); }
        }

        /// <summary>
        /// IsSingleItemSelectionForced
        /// </summary>
        public static readonly DependencyProperty IsSingleItemSelectionForcedProperty =
            DependencyProperty.Register("IsSingleItemSelectionForced", typeof(bool), typeof(TreeViewV3),
                                        new PropertyMetadata(false));

        #endregion

        #region AreChildrenExpandedOnCheck Property

        /// <summary>
        /// In result_PropertyChanged, a node that becomes checked while collapsed is expanded.
        /// </summary>
        public bool AreChildrenExpandedOnCheck
        {
            get { return (bool)GetValue(AreChildrenExpandedOnCheckProperty); }
            set { SetValue(AreChildrenExpandedOnCheckProperty, value); }
        }

        /// <summary>
        /// AreChildrenExpandedOnCheck
        /// </summary>
        public static readonly DependencyProperty AreChildrenExpandedOnCheckProperty =
            DependencyProperty.Register("AreChildrenExpandedOnCheck", typeof(bool), typeof(TreeViewV3),
                                        new PropertyMetadata(false));

        #endregion

        #region IsSelectionOfParentNodesSuppresed Property

        public bool IsSelectionOfParentNodesSuppresed
        {
            get { return (bool)GetValue(IsSelectionOfParentNodesSuppresedProperty); }
            set { SetValue(IsSelectionOfParentNodesSuppresedProperty, value); }
        }

        public static readonly DependencyProperty IsSelectionOfParentNodesSuppresedProperty =
            DependencyProperty.Register("IsSelectionOfParentNodesSuppresed", typeof(bool), typeof(TreeViewV3),
                                        new PropertyMetadata(false));

        #endregion

        #region IsFilteringEnabled Property

        /// <summary>
        /// Chooses GenericFilterableTreeNodeV2 at build time. The filtering worker skips other node
        /// types, so with this off a pattern change only triggers highlighting.
        /// </summary>
        public bool IsFilteringEnabled
        {
            get { return (bool)GetValue(IsFilteringEnabledProperty); }
            set { SetValue(IsFilteringEnabledProperty, value); }
        }

        /// <summary>
        /// IsFilteringEnabled
        /// </summary>
        public static readonly DependencyProperty IsFilteringEnabledProperty =
            DependencyProperty.Register("IsFilteringEnabled", typeof(bool), typeof(TreeViewV3),
                                        new PropertyMetadata(false));

        #endregion

        #region InnerItemDataTemplate Property

        /// <summary>
        /// Template za stavke
        /// </summary>
        public DataTemplate InnerItemDataTemplate
        {
            get { return (DataTemplate)GetValue(InnerItemDataTemplateProperty); }
            set { SetValue(InnerItemDataTemplateProperty, value); }
        }

        /// <summary>
        /// InnerItemDataTemplateProperty
        /// </summary>
        public static readonly DependencyProperty InnerItemDataTemplateProperty =
            DependencyProperty.Register("InnerItemDataTemplate", typeof(DataTemplate), typeof(TreeViewV3), new UIPropertyMetadata());
        #endregion

        #region InnerItemDataTemplateSelector Property

        /// <summary>
        /// InnerItemDataTemplateSelector
        /// </summary>
        public DataTemplateSelector InnerItemDataTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(InnerItemDataTemplateSelectorProperty); }
            set { SetValue(InnerItemDataTemplateSelectorProperty, value); }
        }

        /// <summary>
        /// InnerItemDataTemplateSelectorProperty
        /// </summary>
        public static readonly DependencyProperty InnerItemDataTemplateSelectorProperty =
            DependencyProperty.Register("InnerItemDataTemplateSelector", typeof(DataTemplateSelector), typeof(TreeViewV3),
                                        new PropertyMetadata());
        #endregion

        #region FilteringPattern Property

        /// <summary>
        /// Restarts filtering and highlighting for the new pattern. FilterItems reads
        /// FilteringPattern, which already holds the new value inside this callback, while
        /// highlighting receives it from e.NewValue.
        /// </summary>
        private static void FiteringPatternChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TreeViewV3 tree = d as TreeViewV3;
            tree.FilterItems();
            TextHighlighter.HighlightTextAsync(tree, e.NewValue as string, TextHighlighter.DefaultHighlightBrush);
        }

        /// <summary>
        /// Defaults to an empty string. An empty pattern still starts a filtering pass when set,
        /// but InitializeInnerTree does not reapply it after a rebuild.
        /// </summary>
        public string FilteringPattern
        {
            get { return (string)GetValue(FilteringPatternProperty); }
            set { SetValue(FilteringPatternProperty, value); }
        }

        /// <summary>
        /// FilteringPatternProperty
        /// </summary>
        public static readonly DependencyProperty FilteringPatternProperty =
            DependencyProperty.Register("FilteringPattern", typeof(string), typeof(TreeViewV3), 
                                        new PropertyMetadata(string.Empty, new PropertyChangedCallback(FiteringPatternChanged)));
        #endregion

        #region SelectedItems Property

        /// <summary>
        /// SelectedItems
        /// </summary>
        public IList SelectedItems
        {
            // Holds payloads, not nodes. Node checks add and remove entries in place. If the list
            // raises collection change notifications, outside edits set node checks again.
            get { return (IList)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        /// <summary>
        /// SelectedItemsProperty
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(IList), typeof(TreeViewV3), new FrameworkPropertyMetadata(new ArrayList(20), new PropertyChangedCallback(OnSelectedItemsChanged)));

        /// <summary>
        /// Handles replacing the whole list. It moves the collection-changed subscription from the
        /// old list to the new one and marks all nodes against the new list.
        /// </summary>
        private static void OnSelectedItemsChanged(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            TreeViewV3 tree = element as TreeViewV3;
            // A null list, such as a view model property not yet filled, is replaced by an empty
            // one, so checks still have a list to go to.
            if (args.NewValue == null)
            {
                // This re-enters the callback with the new ArrayList, which marks the nodes. The
                // outer call then continues with a null NewValue: it only unhooks the old list,
                // and UpdateSelectedItems does nothing for null.
                tree.SetCurrentValue(SelectedItemsProperty, new ArrayList(20));
            }

            tree.wasInitialSelectionDone = false;
            if (args.OldValue is INotifyCollectionChanged)
            {
                // CollectionChangedEventManager keeps a weak subscription, so a long-lived list
                // does not keep this tree alive.
                CollectionChangedEventManager.RemoveHandler(args.OldValue as INotifyCollectionChanged, tree.TreeViewV3_SelectedItemsChanged);
            }

            if (args.NewValue is INotifyCollectionChanged)
            {
                CollectionChangedEventManager.AddHandler(args.NewValue as INotifyCollectionChanged, tree.TreeViewV3_SelectedItemsChanged);

            }

            tree.UpdateSelectedItems(args.NewValue);
        }

        /// <summary>
        /// Runs when entries of a bound list change outside the tree. It re-marks all nodes from
        /// the current list.
        /// </summary>
        private void TreeViewV3_SelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Changes the tree makes to the list itself are ignored here; otherwise re-marking
            // would run in the middle of a node's IsChecked change.
            if (isSelfUpdating)
            {
                return;
            }
            this.UpdateSelectedItems(SelectedItems);
        }

        #endregion 

        #region ItemsFilter Property

        /// <summary>
        /// ItemsFilter
        /// </summary>
        public Func<object, bool> ItemsFilter
        {
            // Applied to every item and child while nodes are built. An item it rejects gets no
            // node, and neither does any of its descendants.
            get { return (Func<object, bool>)GetValue(ItemsFilterProperty); }
            set { SetValue(ItemsFilterProperty, value); }
        }

        /// <summary>
        /// Shared by ItemsFilter and ItemsFilterEx. It rebuilds the nodes from originalData only
        /// when a tree already exists.
        /// </summary>
        private static void ItemsFilterChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TreeViewV3 tree = d as TreeViewV3;
            if (tree.rootNodes != null && tree.originalData != null && tree.originalData is IEnumerable)
            {
                // The single selection is captured before the rebuild so it can be put back
                // afterwards.
                object old = tree.SelectedItem;
                // Assigning ItemsSource runs the coerce callback again, so InitializeInnerTree
                // builds a fresh node set using the current filters.
                tree.ItemsSource = tree.originalData as IEnumerable;
                if (!tree.IsMultiSelectEnabled)
                {
                    tree.SetSelectedItem(old);
                }
            }
        }

        /// <summary>
        /// ItemsFilterProperty
        /// </summary>
        public static readonly DependencyProperty ItemsFilterProperty =
            DependencyProperty.Register("ItemsFilter", typeof(Func<object, bool>), typeof(TreeViewV3), new PropertyMetadata(new PropertyChangedCallback(ItemsFilterChangedCallback)));

        #endregion

        #region ItemsFilterEx

        /// <summary>
        /// ItemsFilterEx
        /// </summary>
        public Func<object, GenericTreeNode, bool> ItemsFilterEx
        {
            // Called after ItemsFilter and must also return true. The second argument is the
            // parent node under construction, or null for top-level items.
            get { return (Func<object, GenericTreeNode, bool>)GetValue(ItemsFilterExProperty); }
            set { SetValue(ItemsFilterExProperty, value); }
        }

        public static readonly DependencyProperty ItemsFilterExProperty =
            DependencyProperty.Register("ItemsFilterEx", typeof(Func<object, GenericTreeNode, bool>), typeof(TreeViewV3), new PropertyMetadata(new PropertyChangedCallback(ItemsFilterChangedCallback)));
        #endregion

        #region AreNodesExpanded Property

        /// <summary>
        /// AreNodesExpanded
        /// </summary>
        public bool AreNodesExpanded
        {
            // Copied into each node's IsExpanded as the node is built.
            get { return (bool)GetValue(AreNodesExpandedProperty); }
            set { SetValue(AreNodesExpandedProperty, value); }
        }

        /// <summary>
        /// AreNodesExpandedProperty
        /// </summary>
        public static readonly DependencyProperty AreNodesExpandedProperty =
            DependencyProperty.Register("AreNodesExpanded", typeof(bool), typeof(TreeViewV3), new PropertyMetadata(false));
        #endregion

        #region NodeInitializator Property

        /// <summary>
        /// Called once per node, after its children are built and it is registered. It can
        /// therefore inspect the whole subtree below the node.
        /// </summary>
        public Action<GenericTreeNode> NodeInitializator
        {
            get { return (Action<GenericTreeNode>)GetValue(NodeInitializatorProperty); }
            set { SetValue(NodeInitializatorProperty, value); }
        }

        public static readonly DependencyProperty NodeInitializatorProperty =
            DependencyProperty.Register("NodeInitializator", typeof(Action<GenericTreeNode>), typeof(TreeViewV3));
        #endregion

        #region SelectedItem Property

        /// <summary>
        /// Reading returns the first entry of SelectedItems rather than the stored dependency
        /// value. Writing goes through the dependency property, whose callback rebuilds the list.
        /// </summary>
        public object SelectedItem
        {
            get {
                if (SelectedItems.Count > 0) {
                    return SelectedItems[0]; 
                } else {
                    return null;
                }
            }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// SelectedItemProperty
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(TreeViewV3), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnSelectedItemChanged)));

        /// <summary>
        /// Turns the new value into a list with one entry, or an empty list when the value is null.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            TreeViewV3 tree = element as TreeViewV3;
            tree.SetSelectedItem(args.NewValue);
        }
        #endregion 

        #region ItemsMatcher Property


        /// <summary>
        /// Used wherever a payload is compared with a selection entry. It defaults to
        /// DefaultMatcher.
        /// </summary>
        public Func<object, object, bool> ItemsMatcher
        {
            get { return (Func<object, object, bool>)GetValue(ItemsMatcherProperty); }
            set { SetValue(ItemsMatcherProperty, value); }
        }

        public static readonly DependencyProperty ItemsMatcherProperty =
            DependencyProperty.Register("ItemsMatcher", typeof(Func<object, object, bool>), typeof(TreeViewV3), new PropertyMetadata(new Func<object, object, bool>(DefaultMatcher)));

        /// <summary>
        /// Two IModelPresenter wrappers match when their models are equal, or when both models are
        /// null, even if the wrappers are different objects. Otherwise it uses arg1.Equals(arg2).
        /// When arg1 is null, it matches only if arg2 is also null. Example: a presenter paired
        /// with a plain object falls through to Equals.
        /// </summary>
        public static bool DefaultMatcher(object arg1, object arg2)
        {
            IModelPresenter node1 = arg1 as IModelPresenter;
            IModelPresenter node2 = arg2 as IModelPresenter;
            if (node1 != null && node2 != null) {
                if (node1.Model == null) {
                    return node2.Model == null;
                }
                return node1.Model.Equals(node2.Model);
            }
            if (arg1 != null) {
                return arg1.Equals(arg2);
            }
            return arg2 == null;
        }

        #endregion

        /// <summary>
        /// Clears and refills the existing list instead of assigning a new one, so a bound
        /// collection keeps its identity and its subscription. The flag keeps the tree's own
        /// collection handler from re-marking after each step; one UpdateSelectedItems call then
        /// marks all nodes.
        /// </summary>
        protected void SetSelectedItem(object selectedItem)
        {
            this.wasInitialSelectionDone = false;
            if (this.SelectedItems.Count > 0)
            {
                isSelfUpdating = true;
                this.SelectedItems.Clear();
                isSelfUpdating = false;
            }

            if (selectedItem != null)
            {
                isSelfUpdating = true;
                this.SelectedItems.Add(selectedItem);
                isSelfUpdating = false;
            }
            UpdateSelectedItems(this.SelectedItems);
        }

        #region Filtering
        /// <summary>
        /// Counts expansions in the current filtering pass. It is reset to zero at the start of
        /// FilterTreeItemsWorker.
        /// </summary>
        private int currentNumOfExpanded;
        private Thread filteringWorker;
        
        /// <summary>
        /// A pass still running is aborted before a new one starts, so only the latest pattern is
        /// applied.
        /// </summary>
        public void FilterItems()
        {
            if (filteringWorker != null && filteringWorker.IsAlive) {
                filteringWorker.Abort();
            }

            // Before the first ItemsSource there are no nodes; building them applies the pattern.
            if (this.rootNodes == null) {
                return;
            }

            // Start filtering Worker
            this.filteringWorker = new Thread(FilterTreeItemsWorker);
            // The pattern is passed when the thread starts, so the worker uses the value as of
            // this call.
            this.filteringWorker.Start(this.FilteringPattern);
        }

        /// <summary>
        /// The data exactly as assigned to ItemsSource, before coercion. It is kept so a filter
        /// change can rebuild from it.
        /// </summary>
        protected object originalData;
        /// <summary>
        /// Returns the new node collection, which becomes the effective ItemsSource, or null for
        /// null or non-enumerable data. Each call discards the previous node set.
        /// </summary>
        private IEnumerable InitializeInnerTree(object data)
        {
            this.rootNodes = new ObservableCollection<GenericTreeNode>();
            this.allNodes = new List<GenericTreeNode>();
            this.originalData = data;
            // The rebuilt nodes are new, so the initial selection is marked again.
            this.wasInitialSelectionDone = false;

            if (data != null && data is IEnumerable)
            {
                var list = data as IEnumerable;

                if (this.WithCheckAll)
                {
                    // The group's children are all original items. Only the group itself is tested
                    // against the root-level filters; the items are filtered as its children in
                    // CreateGenericTreeNode.
                    list = new List<CheckAllGroup>() { new CheckAllGroup(list.OfType<object>()) };
                }

                foreach (var item in list)
                {
                    // Both filters must accept an item; a missing filter accepts everything.
                    if (this.ItemsFilter == null || this.ItemsFilter(item))
                    {
                        if (this.ItemsFilterEx == null || this.ItemsFilterEx(item, null))
                        {
                            GenericTreeNode result = this.CreateGenericTreeNode(item, null);
                            this.rootNodes.Add(result);
                        }
                    }
                }

                // If SelectedItem has value mark selected Items in Tree
                if (this.SelectedItems != null && this.SelectedItems.Count > 0)
                {
                    // Marks the existing selection on the freshly built nodes.
                    this.UpdateSelectedItems(this.SelectedItems);
                }

                // Reapply filter
                if (!string.IsNullOrEmpty(this.FilteringPattern)) {
                    // A pattern active before the rebuild is applied again to the new nodes.
                    this.FilterItems();
                    TextHighlighter.HighlightTextAsync(this, this.FilteringPattern, TextHighlighter.DefaultHighlightBrush);
                }

                // Return root nodes
                return this.rootNodes;

            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds depth-first. All children are created and attached before the node subscribes to
        /// changes, is registered and is passed to NodeInitializator. Subclasses can override this
        /// to build another node type.
        /// </summary>
        protected virtual GenericTreeNode CreateGenericTreeNode(object payload, GenericTreeNode parent)
        {
            GenericTreeNode result;
            if (this.IsFilteringEnabled)
            {
                result = new GenericFilterableTreeNodeV2(payload, parent, this.AreParentsCheckedRecursively, this.AreChildrenCheckedRecursively, this.ExpandParentOnCheck);
            }
            else
            {
                result = new GenericTreeNode(payload, parent, this.AreParentsCheckedRecursively, this.AreChildrenCheckedRecursively, this.ExpandParentOnCheck);
            }

            // Reset childs
            foreach (var child in this.GetChildNodes(payload))
            {
                if (this.ItemsFilter == null || this.ItemsFilter(child))
                {
                    if (this.ItemsFilterEx == null || this.ItemsFilterEx(child, result))
                    {
                        GenericTreeNode resultChild = this.CreateGenericTreeNode(child, result);
                        result.Children.Add(resultChild);
                    }
                }
            }

            // Subscribed only after construction, so IsChecked values set inside the node
            // constructors do not reach SelectedItems.
            result.PropertyChanged += this.result_PropertyChanged;
            result.IsExpanded = this.AreNodesExpanded;

            // Keep track of all nodes
            this.allNodes.Add(result);

            if (this.NodeInitializator != null)
            {
                this.NodeInitializator(result);
            }

            return result;
        }
        #region CheckAllGroup class
        /// <summary>
        /// Synthetic root used when WithCheckAll is set. ParentNode is never assigned, and its
        /// payload type is excluded from SelectedItems in result_PropertyChanged.
        /// </summary>
        private class CheckAllGroup: ITreeNode
        {
            #region Properties

            public IEnumerable<object> ChildNodes { get; private set; }

            public ITreeNode ParentNode { get; private set; }

            public string Name { get; private set; }

            #endregion

            public CheckAllGroup(IEnumerable<object> childNodes)
            {
                Name = "Check all".Loc();
                this.ChildNodes = childNodes;
            }
        }
        #endregion

        /// <summary>
        /// Children come from ITreeNode.ChildNodes; any other payload is a leaf. The iterator is
        /// lazy, so child sequences are read while nodes are being built.
        /// </summary>
        protected virtual IEnumerable<object> GetChildNodes(object payload)
        {
            if (payload is ITreeNode)
            {
                ITreeNode treeNode = payload as ITreeNode;
                if (treeNode.ChildNodes != null)
                {
                    foreach (var child in treeNode.ChildNodes)
                    {
                        yield return child;
                    }
                }
            }
        }
        #endregion

        #region Updating selecting items
        /// <summary>
        /// True while the tree itself is changing SelectedItems or node checks. Both change
        /// handlers test it so they do not echo those changes back.
        /// </summary>
        private bool isSelfUpdating;
        /// <summary>
        /// Does nothing for null or non-IList data, or before any tree has been built.
        /// </summary>
        private void UpdateSelectedItems(object data)
        {
            this.isSelfUpdating = true;
            if (data != null && data is IList && this.allNodes != null)
            {
                IList selectedItems = data as IList;

                foreach (var node in this.rootNodes)
                {
                    this.UpdateNodeSelectionRecursively(node, selectedItems);
                }
            }
            this.isSelfUpdating = false;
        }

        /// <summary>
        /// Compares each node with every selected entry through IsNodeSelected, setting checks on
        /// the parent before the children.
        /// </summary>
        private void UpdateNodeSelectionRecursively(GenericTreeNode node, IList selectedItems)
        {
            node.IsChecked = this.IsNodeSelected(node, selectedItems);

            // Mark and update first initial selected item
            if (!this.IsMultiSelectEnabled && !this.wasInitialSelectionDone)
            {
                // In single-select mode, the first checked node in top-down, left-to-right order
                // is flagged as initially selected. Later checked nodes are not flagged until the
                // flag is reset.
                if (node.IsChecked.HasValue)
                {
                    if (node.IsChecked.Value)
                    {
                        node.IsInitiallySelected = true;
                        this.wasInitialSelectionDone = true;
                    }
                }
            }


            // Ukoliko je cvor selektiran i u konfiguraciji je da su djeca selektirana
            // nema potrebe "ulaziti" unutar djece
            if (!node.IsChecked.Value || !this.AreChildrenCheckedRecursively)
            {
                foreach (var child in node.Children)
                {
                    this.UpdateNodeSelectionRecursively(child, selectedItems);
                }
            }
        }

        /// <summary>
        /// The base control reports the selected node, because ItemsSource is the node collection.
        /// This handler turns that node into a payload.
        /// </summary>
        private void TreeViewV3_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // If new value is null mark selected item as null as well!
            if (e.NewValue == null) {
                // Clearing the tree's selection clears SelectedItem, which empties SelectedItems
                // through its callback.
                SelectedItem = null;
                return;
            }

            // Update SelectedItem property if node has been changed
            if (e.NewValue is GenericTreeNode) {
                GenericTreeNode node = (GenericTreeNode)e.NewValue;
                
                // Only change selection if new payload is different from selected
                if (!ItemsMatcher(node.Payload, SelectedItem) || IsMultiSelectEnabled) {

                    // Only Change Selection if IsMultiSelectEnabled or User prefers selection of one item at time
                    if (!IsMultiSelectEnabled || IsSingleItemSelectionForced) {
                        SelectedItem = node.Payload;
                    }

                    // Ukoliko je omogucen filtering mark children of selected node as matched
                    if (this.IsFilteringEnabled && !string.IsNullOrEmpty(FilteringPattern)) {
                        // Only filterable children are affected; each one is flagged as matched
                        // and its visibility is updated.
                        foreach (var child in node.Children) {
                            if (child is GenericFilterableTreeNodeV2) {
                                (child as GenericFilterableTreeNodeV2).IsMatched = true;
                                (child as GenericFilterableTreeNodeV2).UpdateVisibility();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear search that stops at the first entry the matcher accepts; an empty list gives
        /// false.
        /// </summary>
        private bool IsNodeSelected(GenericTreeNode node, IList selectedItems)
        {
            bool result = false;
            foreach (var item in selectedItems)
            {
                if (this.ItemsMatcher(item, node.Payload))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        #endregion

        #region Events
        
        /// <summary>
        /// Svaki put kada se oznaci neka stavka
        /// </summary>
        public event EventHandler OnSelectionChanged;
        
        /// <summary>
        /// Raises OnSelectionChanged only when there are subscribers.
        /// </summary>
        private void InvokeOnSelectionChanged(EventArgs e)
        {
            if (OnSelectionChanged != null) {
                OnSelectionChanged(this, e);
            }
        }
        #endregion

        #region Private methods - Filtering

        /// <summary>
        /// For each filterable child: if its name matches, this node is expanded and counted.
        /// Otherwise the search goes deeper into that child. Any expanded child then also expands
        /// this node, so expansion spreads upward. Example: with 20 expansions already counted and
        /// a cap of 20, a match for "abc" expands nothing, while a match for "abcdef" still expands
        /// its parent. The children of a node whose name matches are not searched.
        /// </summary>
        private void ExpandUntillFirstMatchedRecursively(GenericFilterableTreeNodeV2 nodeV2, string pattern)
        {
            foreach (var node in nodeV2.Children)
            {
                if (node is GenericFilterableTreeNodeV2)
                {
                    if ((node as GenericFilterableTreeNodeV2).IsNameMatched)
                    {
                        if (currentNumOfExpanded < this.maxNumOfExpanded || (!string.IsNullOrEmpty(pattern) && pattern.Length > 5))
                        {
                            nodeV2.IsExpanded = true;
                            currentNumOfExpanded++;
                        }
                    }
                    else
                    {
                        this.ExpandUntillFirstMatchedRecursively(node as GenericFilterableTreeNodeV2, pattern);
                    }

                    if (node.IsExpanded)
                    {
                        // Expand parent so we can see expanded child
                        nodeV2.IsExpanded = true;
                        currentNumOfExpanded++;
                    }
                }
            }
        }

        /// <summary>
        /// Clears any expansion left by a previous pattern before the new one is applied.
        /// </summary>
        private void CollapseNodesRecursively(GenericTreeNode node)
        {
            node.IsExpanded = false;
            foreach (var child in node.Children)
            {
                this.CollapseNodesRecursively(child);
            }
        }

        /// <summary>
        /// Runs on the worker thread. Root nodes that are not filterable are skipped, together with
        /// their whole subtrees.
        /// </summary>
        private void FilterTreeItemsWorker(object obj)
        {
            string pattern = (string) obj;

            this.currentNumOfExpanded = 0;

            foreach (var node in this.rootNodes)
            {
                if (node is GenericFilterableTreeNodeV2)
                {
                    (node as GenericFilterableTreeNodeV2).Pattern = pattern;
                    this.CollapseNodesRecursively(node);
                    this.ExpandUntillFirstMatchedRecursively((node as GenericFilterableTreeNodeV2), pattern);
                }
            }
        }

        /// <summary>
        /// Coerce callback for ItemsSource: any assigned value is replaced by a freshly built node
        /// collection.
        /// </summary>
        private static object SubstainItemsSource(DependencyObject d, object basevalue)
        {
            return (d as TreeViewV3).InitializeInnerTree(basevalue);
        }
        #endregion
        #region Static Constructor

        /// <summary>
        /// Sets the default style key so the theme looks up a style for this type. It also
        /// overrides ItemsSource metadata to add a coerce callback while copying the base flags.
        /// </summary>
        static TreeViewV3()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeViewV3),
                new FrameworkPropertyMetadata(typeof(TreeViewV3)));

            // Override metadata
            FrameworkPropertyMetadata baseProps = ItemsSourceProperty.GetMetadata(typeof(System.Windows.Controls.TreeView)) as FrameworkPropertyMetadata;
            // The base change callback is kept so the underlying control still handles a changed
            // source.
            FrameworkPropertyMetadata modifiedProps = new FrameworkPropertyMetadata(
                baseProps.DefaultValue,
                baseProps.PropertyChangedCallback, new CoerceValueCallback(SubstainItemsSource));

            modifiedProps.AffectsArrange = baseProps.AffectsArrange;
            modifiedProps.AffectsMeasure = baseProps.AffectsMeasure;
            modifiedProps.AffectsParentArrange = baseProps.AffectsParentArrange;
            modifiedProps.AffectsParentMeasure = baseProps.AffectsParentMeasure;
            modifiedProps.AffectsRender = baseProps.AffectsRender;
            modifiedProps.BindsTwoWayByDefault = baseProps.BindsTwoWayByDefault;
            modifiedProps.DefaultUpdateSourceTrigger = baseProps.DefaultUpdateSourceTrigger;
            modifiedProps.Inherits = baseProps.Inherits;
            modifiedProps.IsNotDataBindable = baseProps.IsNotDataBindable;
            modifiedProps.Journal = baseProps.Journal;
            modifiedProps.OverridesInheritanceBehavior = baseProps.OverridesInheritanceBehavior;
            modifiedProps.SubPropertiesDoNotAffectRender = baseProps.SubPropertiesDoNotAffectRender;

            ItemsSourceProperty.OverrideMetadata(typeof(TreeViewV3), modifiedProps);
        }
        #endregion

        /// <summary>
        /// Keeps SelectedItems in step with checks the user makes. Only IsChecked changes are
        /// handled, and none while the tree is updating itself. CheckAllGroup payloads never enter
        /// the list.
        /// </summary>
        private void result_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!this.isSelfUpdating && e.PropertyName == "IsChecked")
            {
                GenericTreeNode node = sender as GenericTreeNode;
                if (node.IsChecked != true && this.IsNodeSelected(node, this.SelectedItems))
                {
                    // Example: with the list [A, B], unchecking A removes index 0. The i-- brings
                    // the loop back to index 0, so B, which has moved there, is still tested.
                    // Every entry that matches the payload is removed.
                    for (int i = 0; i < this.SelectedItems.Count; i++) {
                        if (this.ItemsMatcher(node.Payload, this.SelectedItems[i])) {
                            if (node.Payload?.GetType() != typeof(CheckAllGroup)) {
                                isSelfUpdating = true;                                
                                this.SelectedItems.Remove(this.SelectedItems[i--]);
                                isSelfUpdating = false;
                            }
                        }
                    }
                }

                // A checked node adds its payload once; payloads already in the list are not added
                // again.
                if (node.IsChecked == true)
                {
                    if (!this.IsNodeSelected(node, this.SelectedItems))
                    {
                        if (node.Payload?.GetType() != typeof(CheckAllGroup)) {
                            isSelfUpdating = true;
                            this.SelectedItems.Add(node.Payload);
                            isSelfUpdating = false;
                        }
                    }

                    if (!node.IsExpanded && this.AreChildrenExpandedOnCheck)
                    {
                        node.IsExpanded = true;
                    }
                }

                // Indeterminate (null) states do not raise OnSelectionChanged; both true and false
                // do.
                if (node.IsChecked != null) {
                    InvokeOnSelectionChanged(new EventArgs());
                }
            }
        }


    }
}
