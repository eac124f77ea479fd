/*
 * A WPF drop-down control that shows a chosen subset of items as text and opens a popup holding a
 * TreeViewV3 in which items are checked. OnApplyTemplate finds the named template parts, copies
 * configuration onto the tree and wires handlers; each time the popup opens, the items, selection,
 * filter and matcher are handed to the tree. Selection changes arrive either from the
 * SelectedItems collection's change events or from the tree's selection event and pass through
 * OnCollectionChanged, which rebuilds the display text and, for inline items, writes a
 * separator-joined payload string. A payload string set from outside is parsed back into
 * SelectedItems. The display text is built on a thread pool worker, with two volatile flags
 * turning requests that arrive mid-build into a rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Jalbebex.Common.Mvvm.ViewModels;
using Jalbebex.Common.WPF.TreeView;

namespace Jalbebex.Common.WPF.DropDownSubsetSelector
{
    /// <summary>
    /// PropertyChanged is raised only through InvokePropertyChanged with a caller-chosen name; the
    /// dependency properties below notify through WPF's own property system instead.
    /// </summary>
    public class DropDownSubsetSelectorBase : ItemsControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Template parts filled by OnApplyTemplate and null before it runs; container,
        /// multiSelectionTree and popup are dereferenced there without checks, so the template must
        /// supply them.
        /// </summary>
        private Grid container;
        private TreeViewV3 multiSelectionTree;
        private Popup popup;
        private System.Windows.Controls.Primitives.ToggleButton btn;
        private TextBox txt;
        private Border brd;

        /// <summary>
        /// True from the moment a text build is queued until the worker's final UI-thread callback
        /// clears it.
        /// </summary>
        private volatile bool isTextUpdating;

        /// <summary>
        /// Set when a text build is requested while one is running; the worker checks it during and
        /// after serialization to start over.
        /// </summary>
        private volatile bool needToRestartTextUpdating;

        static DropDownSubsetSelectorBase()
        {
            // The control takes its look from a theme style keyed on this type, whose template
            // must contain the PART_ names looked up in OnApplyTemplate.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DropDownSubsetSelectorBase), new FrameworkPropertyMetadata(typeof(DropDownSubsetSelectorBase)));

            // Registered once for the class, with handledEventsToo so that mouse-downs already
            // handled by children still reach this handler.
            EventManager.RegisterClassHandler(
                typeof(DropDownSubsetSelectorBase),
                Mouse.MouseDownEvent,
                new MouseButtonEventHandler(OnMouseButtonDown),
                true);
            // Closes the popup when the control's own mouse capture is released to no element.
            EventManager.RegisterClassHandler(
                typeof(DropDownSubsetSelectorBase),
                Mouse.LostMouseCaptureEvent,
                new MouseEventHandler(OnLostMouseCapture));
        }

        /// <summary>
        /// Defaults to true in the constructor; when false, every selection change closes the
        /// popup.
        /// </summary>
        public bool AllowMultipleSelection { get; set; }

        public DropDownSubsetSelectorBase()
        {
            AllowMultipleSelection = true;
        }

        /// <summary>
        /// This and AreParentsCheckedRecursively are copied to the tree only in OnApplyTemplate;
        /// either being true also switches the display text to the tree serializer.
        /// </summary>
        public bool AreChildrenCheckedRecursively { get; set; }

        public bool AreParentsCheckedRecursively { get; set; }


        /// <summary>
        /// True when the base ItemsControl's Items holds entries, i.e. items declared inline, since
        /// the ItemsSource below hides the base property and never fills Items; payload string
        /// syncing happens only in this mode.
        /// </summary>
        private bool IsManuallyInitializedItemsSource
        {
            get
            {
                return Items.Count > 0;
            }
        }

        /// <summary>
        /// Handed to the tree only at template time and only when non-null, so the tree's own
        /// selector stays otherwise.
        /// </summary>
        public DataTemplateSelector TreeViewItemTemplateSelector { get; set; }

        public bool IsSelectionOfParentNodesSuppresed { get; set; }

        public bool WithCheckAll { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each lookup yields null when the part is missing or of another type.
            container = Template.FindName("PART_container", this) as Grid;
            multiSelectionTree = Template.FindName("PART_multiSelectionTree", this) as TreeViewV3;
            popup = Template.FindName("PART_popup", this) as Popup;
            btn = Template.FindName("PART_b", this) as System.Windows.Controls.Primitives.ToggleButton;
            txt = Template.FindName("PART_txt", this) as TextBox;
            brd = Template.FindName("PART_border", this) as Border;
            // Bindings inside the template container resolve against this control's properties.
            container.DataContext = this;

            multiSelectionTree.AreChildrenCheckedRecursively = AreChildrenCheckedRecursively;
            multiSelectionTree.AreParentsCheckedRecursively = AreParentsCheckedRecursively;
            multiSelectionTree.IsSelectionOfParentNodesSuppresed = IsSelectionOfParentNodesSuppresed;
            multiSelectionTree.WithCheckAll = WithCheckAll;

            if (TreeViewItemTemplateSelector != null)
            {
                multiSelectionTree.ItemTemplateSelector = TreeViewItemTemplateSelector;
            }

            // The border opens the popup on mouse-up and the text box on preview mouse-down, both
            // through the same open logic.
            if (brd != null)
                brd.MouseUp += brd_PreviewMouseDown;
            if (txt != null)
                txt.PreviewMouseDown += txt_PreviewMouseDown;

            // Sets the read-only state present when the template is applied; later changes go
            // through IsReadOnlyPropertyChanged.
            if (btn != null && IsReadOnly)
            {
                btn.IsEnabled = false;
            }

            multiSelectionTree.OnSelectionChanged += multiSelectionTree_OnSelectionChanged;
            popup.Opened += popup_Opened;

            // A payload string set before the template existed was applied with no ItemsSource,
            // which only cleared SelectedItems; now that the inline items are the source it is
            // applied again so the matching nodes get selected. SelectedItems must be non-null
            // here, since ApplyPayloadsString clears it.
            if (Items != null && Items.Count > 0)
            {
                ItemsSource = Items;
                if (!string.IsNullOrEmpty(SelectedPayloadsString))
                {
                    ApplyPayloadsString();
                }
            }

            // With an empty selection the text is left as it is.
            if (ItemsSource != null && SelectedItems != null && SelectedItems.Count > 0)
                UpdateSelectedItemsText();
        }

        #region ItemsControl.ItemsSource Property

        public DataTemplate InnerItemDataTemplate
        {
            get { return (DataTemplate)GetValue(InnerItemDataTemplateProperty); }
            set { SetValue(InnerItemDataTemplateProperty, value); }
        }

        public static readonly DependencyProperty InnerItemDataTemplateProperty =
            DependencyProperty.Register("InnerItemDataTemplate", typeof(DataTemplate), typeof(DropDownSubsetSelectorBase), new UIPropertyMetadata());

        /// <summary>
        /// Hides ItemsControl.ItemsSource, so setting it generates no items in this control; the
        /// list is only given to the tree when the popup opens.
        /// </summary>
        public new IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public new static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(DropDownSubsetSelectorBase));

        #endregion

        #region SelectedItems Property

        /// <summary>
        /// The same list instance is given to the tree on open, so checking nodes in the tree edits
        /// this list directly.
        /// </summary>
        public IList SelectedItems
        {
            get { return (IList)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(IList), typeof(DropDownSubsetSelectorBase),
            new FrameworkPropertyMetadata(null, SelectedItemsPropertyChanged));

        /// <summary>
        /// True while SelectedItems raises collection change events; the tree's selection event is
        /// then ignored so a change is not handled twice.
        /// </summary>
        private bool trackingIsDoneByCollection = false;

        /// <summary>
        /// Rebuilds the text, subscribes to the new list through the weak
        /// CollectionChangedEventManager, so the list does not keep the control alive, and
        /// unsubscribes from the old one.
        /// </summary>
        private static void SelectedItemsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DropDownSubsetSelectorBase control = d as DropDownSubsetSelectorBase;
            control.trackingIsDoneByCollection = false;
            control.UpdateSelectedItemsText();
            if (e.NewValue is System.Collections.Specialized.INotifyCollectionChanged)
            {
                System.Collections.Specialized.CollectionChangedEventManager.AddHandler(
                    (e.NewValue as System.Collections.Specialized.INotifyCollectionChanged),
                    control.DropDownSubsetSelectorBase_CollectionChanged);
                control.trackingIsDoneByCollection = true;
            }

            if (e.OldValue != null && (e.OldValue is System.Collections.Specialized.INotifyCollectionChanged))
            {
                System.Collections.Specialized.CollectionChangedEventManager.RemoveHandler(
                    (e.OldValue as System.Collections.Specialized.INotifyCollectionChanged),
                    control.DropDownSubsetSelectorBase_CollectionChanged);
            }
        }
        #endregion

        #region IsPopupOpen Property

        public bool IsPopupOpen
        {
            get { return (bool)GetValue(IsPopupOpenProperty); }
            set { SetValue(IsPopupOpenProperty, value); }
        }

        public static readonly DependencyProperty IsPopupOpenProperty =
            DependencyProperty.Register("IsPopupOpen", typeof(bool), typeof(DropDownSubsetSelectorBase),
            new PropertyMetadata(false, IsPopupOpenChanged, IsPopupOpenCoerce));

        /// <summary>
        /// While open, the mouse is captured for the whole subtree so clicks anywhere reach this
        /// control; on close, capture is released only if this control still holds it.
        /// </summary>
        private static void IsPopupOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DropDownSubsetSelectorBase control = (DropDownSubsetSelectorBase)d;
            if ((bool)e.NewValue)
            {
                Mouse.Capture(control, CaptureMode.SubTree);
            }
            else if (Mouse.Captured == control)
            {
                Mouse.Capture(null);
            }
        }

        /// <summary>
        /// Time of the last coercion of IsPopupOpen, whether the value was accepted or not.
        /// </summary>
        private DateTime? lastPopupStateChangeTime = null;

        /// <summary>
        /// Example: with the popup open, a click on the toggle button first loses capture outside
        /// the subtree, closing the popup at time t; the button's click then asks to open at t plus
        /// 30 ms, under 100 ms, so the request is forced to false and the button unchecked. The
        /// timestamp is updated even for the rejected request.
        /// </summary>
        private static object IsPopupOpenCoerce(DependencyObject d, object basevalue)
        {
            DropDownSubsetSelectorBase control = (DropDownSubsetSelectorBase)d;
            bool newState = (bool)basevalue;

            //to avoid popup close-open loop with focus stealing (so close by button click don't open the popup again)
            if (newState && control.lastPopupStateChangeTime.HasValue)
            {
                if (DateTime.Now.Subtract(control.lastPopupStateChangeTime.Value).TotalMilliseconds < 100)
                {
                    newState = false;
                    control.btn.IsChecked = false;
                }
            }
            control.lastPopupStateChangeTime = DateTime.Now;

            return newState;
        }

        #endregion

        #region AreNodesExpanded Property

        public bool AreNodesExpanded
        {
            get { return (bool)GetValue(AreNodesExpandedProperty); }
            set { SetValue(AreNodesExpandedProperty, value); }
        }

        public static readonly DependencyProperty AreNodesExpandedProperty =
            DependencyProperty.Register("AreNodesExpanded", typeof(bool), typeof(DropDownSubsetSelectorBase),
            new PropertyMetadata(false));

        #endregion

        #region IsReadOnly Property

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(DropDownSubsetSelectorBase),
            new PropertyMetadata(false, IsReadOnlyPropertyChanged));

        /// <summary>
        /// Before the template is applied btn is null and nothing happens here; OnApplyTemplate
        /// applies the state later. Read-only also stops the text box and border from opening the
        /// popup.
        /// </summary>
        private static void IsReadOnlyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DropDownSubsetSelectorBase dropDownSubsetSelectorControl = d as DropDownSubsetSelectorBase;
            if (dropDownSubsetSelectorControl != null && dropDownSubsetSelectorControl.btn != null && e.NewValue is bool)
            {
                bool isReadOnly = (bool)e.NewValue;
                dropDownSubsetSelectorControl.btn.IsEnabled = !isReadOnly;
            }
        }

        #endregion

        #region ItemsMatcher Property

        /// <summary>
        /// Defaults to TreeViewV3.DefaultMatcher and is handed to the tree each time the popup
        /// opens.
        /// </summary>
        public Func<object, object, bool> ItemsMatcher
        {
            get { return (Func<object, object, bool>)GetValue(ItemsMatcherProperty); }
            set { SetValue(ItemsMatcherProperty, value); }
        }

        public static readonly DependencyProperty ItemsMatcherProperty =
            DependencyProperty.Register("ItemsMatcher", typeof(Func<object, object, bool>), typeof(DropDownSubsetSelectorBase),
            new PropertyMetadata(new Func<object, object, bool>(TreeViewV3.DefaultMatcher)));

        #endregion

        #region SelectedPayloadsString Property

        public string SelectedPayloadsString
        {
            get { return (string)GetValue(SelectedPayloadsStringProperty); }
            set { SetValue(SelectedPayloadsStringProperty, value); }
        }

        /// <summary>
        /// Binds two-way by default, so the string written by UpdateSelectedPayloadsString flows
        /// back to the bound source.
        /// </summary>
        public static readonly DependencyProperty SelectedPayloadsStringProperty =
            DependencyProperty.Register("SelectedPayloadsString", typeof(string), typeof(DropDownSubsetSelectorBase),
            new FrameworkPropertyMetadata(
            string.Empty,
            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, SelectedPayloadsStringChanged));

        /// <summary>
        /// Outside inline mode the string is kept but does not change the selection.
        /// </summary>
        private static void SelectedPayloadsStringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DropDownSubsetSelectorBase dropDownSubsetSelectorControl = (DropDownSubsetSelectorBase)d;
            if (dropDownSubsetSelectorControl.IsManuallyInitializedItemsSource)
            {
                dropDownSubsetSelectorControl.ApplyPayloadsString();
            }
        }

        /// <summary>
        /// Without the flag, the Clear below would raise a collection change that writes an empty
        /// string into SelectedPayloadsString before the split reads it. Example with separator
        /// ",": "A, B,,C" splits to "A", " B", "C", trims to A, B and C, and each GenericTreeNode
        /// directly in ItemsSource whose payload text equals one of them is selected; items of
        /// other types are skipped.
        /// </summary>
        private void ApplyPayloadsString()
        {
            // The selection changes made here do not write the payload string back while it is
            // being read.
            isApplyingPayloadsString = true;
            SelectedItems.Clear();
            if (ItemsSource != null)
            {
                var matchedPayloads = SelectedPayloadsString.Split(new string[] { PayloadsStringSeparator }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim());
                foreach (var uiItem in ItemsSource.OfType<GenericTreeNode>().Where(n => matchedPayloads.Contains(n.Payload.ToString())))
                {
                    SelectedItems.Add(uiItem);
                }
            }
            isApplyingPayloadsString = false;
            UpdateSelectedItemsText();
        }

        private bool isApplyingPayloadsString;

        #endregion

        #region PayloadsStringSeparator Property

        /// <summary>
        /// The same separator is used to split and to join, so a string written by this control
        /// parses back to the same selection.
        /// </summary>
        public string PayloadsStringSeparator
        {
            get { return (string)GetValue(PayloadsStringSeparatorProperty); }
            set { SetValue(PayloadsStringSeparatorProperty, value); }
        }

        public static readonly DependencyProperty PayloadsStringSeparatorProperty =
            DependencyProperty.Register("PayloadsStringSeparator", typeof(string), typeof(DropDownSubsetSelectorBase),
            new PropertyMetadata(","));

        #endregion

        #region Text Property

        /// <summary>
        /// Set on the UI thread by the text worker to the same text it writes into the template's
        /// text box.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(DropDownSubsetSelectorBase), new PropertyMetadata(null));

        #endregion

        #region ItemsFilter Property

        /// <summary>
        /// Handed to the tree each time the popup opens.
        /// </summary>
        public Func<object, bool> ItemsFilter
        {
            get { return (Func<object, bool>)GetValue(ItemsFilterProperty); }
            set { SetValue(ItemsFilterProperty, value); }
        }

        public static readonly DependencyProperty ItemsFilterProperty =
            DependencyProperty.Register("ItemsFilter", typeof(Func<object, bool>), typeof(DropDownSubsetSelectorBase));

        #endregion


        private void Close()
        {
            if (IsPopupOpen)
            {
                IsPopupOpen = false;
            }
        }

        /// <summary>
        /// The popup matches the border's width. The tree holds a throwaway empty collection while
        /// its filter, matcher and items are replaced, and gets the shared SelectedItems only after
        /// ItemsSource is in place; the filter pattern is then cleared and keyboard focus moves to
        /// the TextBox that WpfHelper.FindChild returns from inside the tree.
        /// </summary>
        private void popup_Opened(object sender, EventArgs e)
        {
            popup.Width = brd.ActualWidth;
            multiSelectionTree.SelectedItems = new System.Collections.ObjectModel.ObservableCollection<object>();
            multiSelectionTree.ItemsFilter = ItemsFilter;
            multiSelectionTree.ItemsMatcher = ItemsMatcher;
            multiSelectionTree.ItemsSource = ItemsSource;
            multiSelectionTree.SelectedItems = SelectedItems;
            multiSelectionTree.FilteringPattern = string.Empty;

            IInputElement textBoxToFocus = WpfHelper.FindChild<TextBox>(multiSelectionTree);
            FocusManager.SetFocusedElement(this, textBoxToFocus);
            Keyboard.Focus(textBoxToFocus);
        }

        /// <summary>
        /// Marks every mouse-down reaching the control as handled. Under subtree capture a click
        /// outside the control arrives with the control itself as original source, so only that
        /// case releases capture, which then closes the popup through OnLostMouseCapture.
        /// </summary>
        private static void OnMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            var control = (DropDownSubsetSelectorBase)sender;
            e.Handled = true;
            if (Mouse.Captured == control && e.OriginalSource == control)
            {
                Mouse.Capture(null);
            }
        }

        /// <summary>
        /// A child taking capture, such as the tree's text box, leaves the popup open; only the
        /// control itself losing capture to no element closes it.
        /// </summary>
        private static void OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            var control = (DropDownSubsetSelectorBase)sender;
            //if capture is changing to some other element
            if (Mouse.Captured != control && e.OriginalSource == control && Mouse.Captured == null)
            {
                control.Close();
            }
        }

        private void DropDownSubsetSelectorBase_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnCollectionChanged();
        }

        /// <summary>
        /// Used only when SelectedItems cannot report its own changes.
        /// </summary>
        private void multiSelectionTree_OnSelectionChanged(object sender, EventArgs e)
        {
            if (!trackingIsDoneByCollection)
            {
                OnCollectionChanged();
            }
        }

        /// <summary>
        /// In single-selection mode each change closes the popup; the payload string is written
        /// back only for inline items and never while ApplyPayloadsString is parsing it.
        /// </summary>
        private void OnCollectionChanged()
        {
            UpdateSelectedItemsText();

            if (!AllowMultipleSelection)
            {
                IsPopupOpen = false;
            }

            if (IsManuallyInitializedItemsSource && !isApplyingPayloadsString)
            {
                UpdateSelectedPayloadsString();
            }
        }

        /// <summary>
        /// Example: selected nodes with payloads 3 and 7 and separator "," give "3,7"; selected
        /// items that are not GenericTreeNode are left out.
        /// </summary>
        private void UpdateSelectedPayloadsString()
        {
            SelectedPayloadsString = string.Join(PayloadsStringSeparator, SelectedItems.OfType<GenericTreeNode>().Select(n => n.Payload.ToString().Trim()));
        }

        /// <summary>
        /// A request arriving while a build runs is only recorded, and the running build starts
        /// another when it finishes.
        /// </summary>
        private void UpdateSelectedItemsText()
        {
            if (isTextUpdating)
            {
                needToRestartTextUpdating = true;
                return;
            }

            isTextUpdating = true;
            ThreadPool.QueueUserWorkItem(UpdateSelectedItemsTextWorker);
        }

        /// <summary>
        /// Runs on a thread pool thread, so the dependency properties are read through
        /// Dispatcher.Invoke and the results written back through BeginInvoke.
        /// </summary>
        private void UpdateSelectedItemsTextWorker(object state)
        {
            string newText = string.Empty;

            IList localSelectedItems = null;
            bool localAreCheckedRecursively = false;

            // A copy taken on the UI thread, so the selection can change while it is enumerated
            // here.
            this.Dispatcher.Invoke(new Action(() => { localSelectedItems = SelectedItems?.Cast<object>().ToList(); }));
            this.Dispatcher.Invoke(new Action(() => { localAreCheckedRecursively = AreChildrenCheckedRecursively || AreParentsCheckedRecursively; }));

            // The serializer gets a callback that reads the restart flag. If a restart was
            // requested, the partial text is dropped and the worker starts over on the same thread
            // without clearing isTextUpdating.
            if (localAreCheckedRecursively)
            {
                newText = TreeNodesHelper.SerializeTreeNodesToString(localSelectedItems, () => needToRestartTextUpdating);
                if (needToRestartTextUpdating)
                {
                    needToRestartTextUpdating = false;
                    UpdateSelectedItemsTextWorker(null);
                    return;
                }
            }
            else
            {
                // Example: a tree node named North and an item with DisplayName East give "North,
                // East"; a null SelectedItems leaves the text empty.
                if (localSelectedItems != null)
                    newText = string.Join(", ", localSelectedItems.Cast<object>().Select(GetStringRepresentationOfItems));
            }

            if (txt != null)
            {
                this.Dispatcher.BeginInvoke(new Action(() => { txt.Text = newText; }));
            }

            // Cleared on the UI thread, where requests arrive, after the text is written. A request
            // that came while this worker ran starts a new one.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Text = newText;
                isTextUpdating = false;
                if (needToRestartTextUpdating)
                {
                    needToRestartTextUpdating = false;
                    UpdateSelectedItemsText();
                }
            }));
        }

        /// <summary>
        /// An ITreeNode gives its Name, else an IHasDisplayName gives its DisplayName, else
        /// ToString is used; null gives an empty string.
        /// </summary>
        private string GetStringRepresentationOfItems(object obj)
        {
            if (obj == null)
            {
                return "";
            }

            ITreeNode iTreeNodeable = obj as ITreeNode;
            if (iTreeNodeable != null)
            {
                return iTreeNodeable.Name;
            }

            Entities.IHasDisplayName iHasDisplayNameable = obj as Entities.IHasDisplayName;
            if (iHasDisplayNameable != null)
            {
                return iHasDisplayNameable.DisplayName;
            }

            return obj.ToString();
        }

        /// <summary>
        /// Opens the popup unless it is already open or the control is read-only, sizing it to the
        /// border's width.
        /// </summary>
        private void txt_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsPopupOpen && !IsReadOnly)
            {
                IsPopupOpen = true;
                popup.Width = brd.ActualWidth;
            }
        }

        /// <summary>
        /// Same open logic as txt_PreviewMouseDown, attached to the border's MouseUp.
        /// </summary>
        private void brd_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsPopupOpen && !IsReadOnly)
            {
                IsPopupOpen = true;
                popup.Width = brd.ActualWidth;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local so that a subscriber removed between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        public void InvokePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
