/*
 * Headered content control with three extra content slots: Title, Footer and TopPanel. Footer and
 * TopPanel each come with visibility, template, template selector and string format properties for
 * the control template to bind to, in the way HeaderedContentControl does for Header. The static
 * constructor registers every dependency property and sets the default style key, so the look
 * comes from a style keyed to this type. Setting Footer or TopPanel updates its read-only Has flag
 * and moves the old value out of, and the new value into, the logical tree, which LogicalChildren
 * also reports.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace Jalbebex.Common.WPF.Controls
{
    [ExcludeFromCodeCoverage]
    public class CardViewControl : HeaderedContentControl
    {
        /// <summary>
        /// Title has no change callback, so unlike Footer and TopPanel its value never becomes a
        /// logical child.
        /// </summary>
        public static DependencyProperty TitleProperty;
        public static DependencyProperty FooterVisibilityProperty;

        static CardViewControl()
        {
            TitleProperty = DependencyProperty.Register("Title", typeof(object), typeof(CardViewControl));
            // FooterVisibility defaults to Visible and is only stored. It does not change
            // HasFooter or the logical tree.
            FooterVisibilityProperty = DependencyProperty.Register("FooterVisibility", typeof(Visibility), typeof(CardViewControl), new PropertyMetadata(Visibility.Visible));
            // OnFooterChanged runs on every change of Footer, including changes to and from null.
            FooterProperty = DependencyProperty.Register("Footer", typeof(object), typeof(CardViewControl), new FrameworkPropertyMetadata(null, OnFooterChanged));
            // Read-only registration: HasFooter can be written only through this internal key, and
            // it defaults to false.
            HasFooterPropertyKey = DependencyProperty.RegisterReadOnly("HasFooter", typeof(bool), typeof(CardViewControl), new FrameworkPropertyMetadata(false));
            HasFooterProperty = HasFooterPropertyKey.DependencyProperty;
            FooterTemplateProperty = DependencyProperty.Register("FooterTemplate", typeof(DataTemplate), typeof(CardViewControl), new FrameworkPropertyMetadata(null));
            FooterTemplateSelectorProperty = DependencyProperty.Register("FooterTemplateSelector", typeof(DataTemplateSelector), typeof(CardViewControl), new FrameworkPropertyMetadata(null));
            FooterStringFormatProperty = DependencyProperty.Register("FooterStringFormat", typeof(string), typeof(CardViewControl), new FrameworkPropertyMetadata(null));

            TopPanelVisibilityProperty = DependencyProperty.Register("TopPanelVisibility", typeof(Visibility), typeof(CardViewControl), new PropertyMetadata(Visibility.Visible));
            // OnTopPanelChanged fires for every TopPanel change, null included.
            TopPanelProperty = DependencyProperty.Register("TopPanel", typeof(object), typeof(CardViewControl), new FrameworkPropertyMetadata(null, OnTopPanelChanged));
            HasTopPanelPropertyKey = DependencyProperty.RegisterReadOnly("HasTopPanel", typeof(bool), typeof(CardViewControl), new FrameworkPropertyMetadata(false));
            HasTopPanelProperty = HasTopPanelPropertyKey.DependencyProperty;
            TopPanelTemplateProperty = DependencyProperty.Register("TopPanelTemplate", typeof(DataTemplate), typeof(CardViewControl), new FrameworkPropertyMetadata(null));
            TopPanelTemplateSelectorProperty = DependencyProperty.Register("TopPanelTemplateSelector", typeof(DataTemplateSelector), typeof(CardViewControl), new FrameworkPropertyMetadata(null));
            TopPanelStringFormatProperty = DependencyProperty.Register("TopPanelStringFormat", typeof(string), typeof(CardViewControl), new FrameworkPropertyMetadata(null));

            // Makes the control look up its style under the key typeof(CardViewControl) rather
            // than inheriting HeaderedContentControl's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CardViewControl), new FrameworkPropertyMetadata(typeof(CardViewControl)));
        }

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        public Visibility FooterVisibility
        {
            get
            {
                return (Visibility)GetValue(FooterVisibilityProperty);
            }
            set
            {
                SetValue(FooterVisibilityProperty, value);
            }
        }

        public static readonly DependencyProperty FooterProperty;

        /// <summary>
        /// Localizability Label marks Footer as localizable text for localization tools. Bindable
        /// and Category serve designers.
        /// </summary>
        [Bindable(true), Category("Content"), Localizability(LocalizationCategory.Label)]
        public object Footer
        {
            get
            {
                return GetValue(FooterProperty);
            }
            set
            {
                SetValue(FooterProperty, value);
            }
        }

        internal static readonly DependencyPropertyKey HasFooterPropertyKey;
        public static readonly DependencyProperty HasFooterProperty;

        /// <summary>
        /// Mirrors Footer != null. OnFooterChanged is its only writer in this class.
        /// </summary>
        [Browsable(false), Bindable(false)]
        public bool HasFooter
        {
            get
            {
                return ((bool)(GetValue(HasFooterProperty)));
            }
        }

        /// <summary>
        /// The footer template, selector and string format are plain stored values with no
        /// callbacks. Nothing in this class reads them.
        /// </summary>
        public static readonly DependencyProperty FooterTemplateProperty;

        [Bindable(true), Category("Content")]
        public DataTemplate FooterTemplate
        {
            get
            {
                return (DataTemplate)(GetValue(FooterTemplateProperty));
            }
            set
            {
                SetValue(FooterTemplateProperty, value);
            }
        }

        public static readonly DependencyProperty FooterTemplateSelectorProperty;

        [Bindable(true), Category("Content")]
        public DataTemplateSelector FooterTemplateSelector
        {
            get
            {
                return (DataTemplateSelector)(GetValue(FooterTemplateSelectorProperty));
            }
            set
            {
                SetValue(FooterTemplateSelectorProperty, value);
            }
        }

        public static readonly DependencyProperty FooterStringFormatProperty;

        [Bindable(true)]
        public string FooterStringFormat
        {
            get
            {
                return (string)(GetValue(FooterStringFormatProperty));
            }
            set
            {
                SetValue(FooterStringFormatProperty, value);
            }
        }

        /// <summary>
        /// Base logical children plus the Footer and the TopPanel, so both are walked as part of
        /// this control's logical tree.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                // Base children come first, when the base enumerator is not null. Footer and then
                // TopPanel follow, each only when set.
                IEnumerator baseEnum = base.LogicalChildren;
                if (baseEnum != null)
                {
                    while (baseEnum.MoveNext())
                    {
                        yield return baseEnum.Current;
                    }
                }
                if (Footer != null)
                    yield return Footer;
                if (TopPanel != null)
                    yield return TopPanel;
            }
        }

        /// <summary>
        /// Virtual hook that runs after HasFooter is updated. An override that skips this base call
        /// leaves the old footer as a logical child and the new one outside the tree.
        /// </summary>
        protected virtual void OnFooterChanged(object oldFooter, object newFooter)
        {
            RemoveLogicalChild(oldFooter);
            AddLogicalChild(newFooter);
        }

        private static void OnFooterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CardViewControl ctrl = (CardViewControl)d;
            // For example, changing Footer from a button to null sets HasFooter to false and then
            // removes the button as a logical child.
            ctrl.SetValue(HasFooterPropertyKey, e.NewValue != null);
            ctrl.OnFooterChanged(e.OldValue, e.NewValue);
        }

        /// <summary>
        /// TopPanel members repeat the Footer pattern: a visibility defaulting to Visible, an
        /// object slot with a callback, a read-only Has flag and stored template settings.
        /// </summary>
        public Visibility TopPanelVisibility
        {
            get
            {
                return (Visibility)GetValue(TopPanelVisibilityProperty);
            }
            set
            {
                SetValue(TopPanelVisibilityProperty, value);
            }
        }

        /// <summary>
        /// TopPanelVisibility defaults to Visible and affects neither HasTopPanel nor the logical
        /// tree.
        /// </summary>
        public static DependencyProperty TopPanelVisibilityProperty;

        public static readonly DependencyProperty TopPanelProperty;

        [Bindable(true), Category("Content"), Localizability(LocalizationCategory.Label)]
        public object TopPanel
        {
            get
            {
                return GetValue(TopPanelProperty);
            }
            set
            {
                SetValue(TopPanelProperty, value);
            }
        }

        /// <summary>
        /// Only holders of this internal key can write HasTopPanel.
        /// </summary>
        internal static readonly DependencyPropertyKey HasTopPanelPropertyKey;

        public static readonly DependencyProperty HasTopPanelProperty;

        /// <summary>
        /// True exactly while TopPanel is not null, kept so by OnTopPanelChanged.
        /// </summary>
        [Browsable(false), Bindable(false)]
        public bool HasTopPanel
        {
            get
            {
                return (bool)GetValue(HasTopPanelProperty);
            }
        }

        public static readonly DependencyProperty TopPanelTemplateProperty;

        [Bindable(true), Category("Content")]
        public DataTemplate TopPanelTemplate
        {
            get
            {
                return (DataTemplate)GetValue(TopPanelTemplateProperty);
            }
            set
            {
                SetValue(TopPanelTemplateProperty, value);
            }
        }

        public static readonly DependencyProperty TopPanelTemplateSelectorProperty;

        [Bindable(true), Category("Content")]
        public DataTemplateSelector TopPanelTemplateSelector
        {
            get
            {
                return (DataTemplateSelector)GetValue(TopPanelTemplateSelectorProperty);
            }
            set
            {
                SetValue(TopPanelTemplateSelectorProperty, value);
            }
        }

        public static readonly DependencyProperty TopPanelStringFormatProperty;

        [Bindable(true)]
        public string TopPanelStringFormat
        {
            get
            {
                return (string)GetValue(TopPanelStringFormatProperty);
            }
            set
            {
                SetValue(TopPanelStringFormatProperty, value);
            }
        }

        /// <summary>
        /// Same contract as OnFooterChanged: it runs after HasTopPanel is updated, and overrides
        /// must keep the base call for the logical tree to stay correct.
        /// </summary>
        protected virtual void OnTopPanelChanged(object oldTopPanel, object newTopPanel)
        {
            RemoveLogicalChild(oldTopPanel);
            AddLogicalChild(newTopPanel);
        }

        private static void OnTopPanelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (CardViewControl)d;
            // The flag is set before the hook, so an override reading HasTopPanel already sees the
            // new state.
            ctrl.SetValue(HasTopPanelPropertyKey, e.NewValue != null);
            ctrl.OnTopPanelChanged(e.OldValue, e.NewValue);
        }
    }
}
