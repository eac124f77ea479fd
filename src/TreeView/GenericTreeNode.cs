using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Jalbebex.Common.Entities;
using Jalbebex.Common.Mvvm.ViewModels;

namespace Jalbebex.Common.WPF.TreeView
{
    /// <summary>
    /// Wraps one item of a tree view and keeps its check state in step with its parent and
    /// children, as the recursive checking options say.
    /// </summary>
    public class GenericTreeNode : INotifyPropertyChanged
    {
        private readonly bool areParentsCheckedRecursively;
        private readonly bool areChildrenCheckedRecursively;
        private readonly bool expandParentOnCheck;
        private bool? isChecked = false;
        private bool isExpanded;
        private bool isInitiallySelected;
        private bool autoTrackName;

        public GenericTreeNode()
        {
            this.Children = new ObservableCollection<GenericTreeNode>();
        }

        public GenericTreeNode(object payload, GenericTreeNode parent, bool areParentsCheckedRecursively, bool areChildrenCheckedRecursively, bool expandParentOnCheck)
        {
            this.Payload = payload;
            this.Parent = parent;
            this.areParentsCheckedRecursively = areParentsCheckedRecursively;
            this.areChildrenCheckedRecursively = areChildrenCheckedRecursively;
            this.expandParentOnCheck = expandParentOnCheck;
            this.Children = new ObservableCollection<GenericTreeNode>();
        }

        public object Payload { get; set; }

        public GenericTreeNode Parent { get; }

        public ObservableCollection<GenericTreeNode> Children { get; }

        public string Name => GetName(this.Payload);

        /// <summary>
        /// When true, Name follows the payload's "Name" and "DisplayName" change notifications.
        /// </summary>
        public bool AutoTrackName
        {
            set
            {
                var notifying = this.Payload as INotifyPropertyChanged;
                if (notifying == null || value == this.autoTrackName)
                    return;
                this.autoTrackName = value;
                if (value)
                    notifying.PropertyChanged += this.Payload_PropertyChanged;
                else
                    notifying.PropertyChanged -= this.Payload_PropertyChanged;
            }
        }

        public bool IsExpanded
        {
            get { return this.isExpanded; }
            set { this.isExpanded = value; this.OnPropertyChanged("IsExpanded"); }
        }

        public bool IsInitiallySelected
        {
            get { return this.isInitiallySelected; }
            set { this.isInitiallySelected = value; this.OnPropertyChanged("IsInitiallySelected"); }
        }

        /// <summary>
        /// A definite value goes down to all children when children are checked recursively; a
        /// parent checked recursively becomes true when all its children are, false when none are,
        /// null otherwise.
        /// </summary>
        public bool? IsChecked
        {
            get { return this.isChecked; }
            set { this.SetIsChecked(value, true); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// ITreeNode.Name, then IHasDisplayName.DisplayName, then ToString().
        /// </summary>
        internal static string GetName(object payload)
        {
            return (payload as ITreeNode)?.Name ?? (payload as IHasDisplayName)?.DisplayName ?? payload?.ToString();
        }

        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void SetIsChecked(bool? value, bool updateParent)
        {
            if (value == this.isChecked)
                return;
            this.isChecked = value;

            if (this.areChildrenCheckedRecursively && value.HasValue)
            {
                foreach (var child in this.Children)
                    child.SetIsChecked(value, false);
            }

            if (this.Parent != null)
            {
                if (updateParent && this.areParentsCheckedRecursively)
                    this.Parent.SetIsChecked(this.Parent.ChildrenCheckState(), true);
                if (value == true && this.expandParentOnCheck)
                    this.Parent.IsExpanded = true;
            }

            this.OnPropertyChanged("IsChecked");
        }

        /// <summary>
        /// True when all children are checked, false when none is checked or undecided, else null.
        /// </summary>
        private bool? ChildrenCheckState()
        {
            if (this.Children.All(c => c.IsChecked == true))
                return true;
            if (this.Children.All(c => c.IsChecked == false))
                return false;
            return null;
        }

        private void Payload_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name" || e.PropertyName == "DisplayName")
                this.OnPropertyChanged("Name");
        }
    }
}
