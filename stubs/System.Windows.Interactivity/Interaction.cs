// Stand-in for System.Windows.Interactivity (Interaction.Behaviors): only what this library and its programs call; see README.md.
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]

namespace System.Windows.Interactivity
{
    /// <summary>
    /// The Behaviors attached collection, used in XAML as
    /// &lt;i:Interaction.Behaviors&gt;&lt;local:SomeBehavior/&gt;&lt;/i:Interaction.Behaviors&gt;.
    /// </summary>
    public static class Interaction
    {
        /// <summary>
        /// Registered under another name than "Behaviors", so XAML goes through GetBehaviors, which
        /// creates the collection, rather than reading the property's unset value.
        /// </summary>
        private static readonly DependencyProperty ShadowBehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        /// <summary>
        /// The behaviours of <paramref name="obj"/>, created on first use.
        /// </summary>
        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(ShadowBehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(ShadowBehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}
