/*
 * Extends TreeViewV3 so a caller can supply a delegate that yields child nodes for a payload,
 * falling back to the base lookup when none is set. It can also mark each created node to track
 * its name. Assigning a new generator rebuilds the tree from the stored original data.
 */
using Jalbebex.Common.Mvvm.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace Jalbebex.Common.WPF.TreeView
{
  public class TreeViewV4 : TreeViewV3
  {
    #region Properties
    public static readonly DependencyProperty ChildNodesGeneratorProperty =
      DependencyProperty.Register("ChildNodesGenerator", typeof(Func<object, IEnumerable<ITreeNode>>), typeof(TreeViewV4), new PropertyMetadata(new PropertyChangedCallback(ChildNodesGeneratorChangedCallback)));

    /// <summary>
    /// A plain field rather than a dependency property, so changing it affects only nodes created
    /// afterwards.
    /// </summary>
    private bool autoTrackChanges = false;
    public bool AutoTrackChanges
    {
      get { return autoTrackChanges; }
      set { autoTrackChanges = value; }
    }

    public Func<object, IEnumerable<ITreeNode>> ChildNodesGenerator
    {
      get { return (Func<object, IEnumerable<ITreeNode>>)GetValue(ChildNodesGeneratorProperty); }
      set { SetValue(ChildNodesGeneratorProperty, value); }
    }
    #endregion Properties

    #region Ctor
    static TreeViewV4()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeViewV4),
          new FrameworkPropertyMetadata(typeof(TreeViewV4)));
    }
    #endregion Ctor

    private static void ChildNodesGeneratorChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var treeView = d as TreeViewV4;

      // Rebuilds only once data has been loaded and the stored data is enumerable; otherwise the
      // new generator waits for the next ItemsSource assignment.
      if (treeView.rootNodes != null && treeView.originalData != null && treeView.originalData is IEnumerable)
      {
        // The selection is read before ItemsSource is reassigned, and it is restored only in
        // single-select mode.
        var selectedItem = treeView.SelectedItem;
        treeView.ItemsSource = treeView.originalData as IEnumerable;

        if (!treeView.IsMultiSelectEnabled)
        {
          treeView.SetSelectedItem(selectedItem);
        }

      }
    }

    protected override GenericTreeNode CreateGenericTreeNode(object payload, GenericTreeNode parent)
    {
      GenericTreeNode result = base.CreateGenericTreeNode(payload, parent);
      if (this.AutoTrackChanges)
      {
        // The flag is only ever set to true here; with AutoTrackChanges off, the node keeps
        // whatever the base created.
        result.AutoTrackName = true;
      }
      return result;
    }

    protected override IEnumerable<object> GetChildNodes(object payload)
    {
      // The generator's IEnumerable<ITreeNode> converts to IEnumerable<object> through interface
      // covariance.
      if (ChildNodesGenerator != null) { return ChildNodesGenerator(payload); } else { return base.GetChildNodes(payload); }
    }
  }
}
