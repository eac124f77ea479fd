/*
 * Tests check four behaviours of tree nodes: check state flowing down to children and up to
 * parents, change notifications, filter patterns deciding visibility, and turning selected items
 * into text. Build makes the same three-level tree through a factory, so plain and filterable
 * nodes share one shape. Tree fixes the two propagation flags. Each test builds its own tree, so
 * tests share no state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jalbebex.Common.Mvvm.ViewModels;
using Jalbebex.Common.WPF.TreeView;
using Xunit;

namespace Jalbebex.Common.WPF.Tests
{
    public class TreeNodeTests
    {
        /// <summary>
        /// A minimal ITreeNode with no children, giving the serializer a chain of parents to walk
        /// by name.
        /// </summary>
        private class Item : ITreeNode
        {
            public Item(string name, Item parent = null)
            {
                Name = name;
                ParentNode = parent;
            }

            public IEnumerable<object> ChildNodes => null;
            public string Name { get; }
            public ITreeNode ParentNode { get; }
        }

        /// <summary>
        /// The tree has Root, its children Apple and Banana, and one child under each named
        /// "&lt;name&gt; seed". The factory gets each node's parent before the node is added to
        /// that parent's Children.
        /// </summary>
        private static T Build<T>(System.Func<object, GenericTreeNode, T> create) where T : GenericTreeNode
        {
            var root = create("Root", null);
            foreach (var name in new[] { "Apple", "Banana" })
            {
                var child = create(name, root);
                child.Children.Add(create(name + " seed", child));
                root.Children.Add(child);
            }
            return root;
        }

        /// <summary>
        /// The two flags go straight to the constructor. The tests use the first for upward
        /// propagation and the second for downward.
        /// </summary>
        private static GenericTreeNode Tree(bool parents, bool children)
        {
            return Build((payload, parent) => new GenericTreeNode(payload, parent, parents, children, false));
        }

        [Fact]
        public void ChildrenCheckedRecursivelyFollowTheParent()
        {
            var root = Tree(false, true);

            root.IsChecked = true;

            Assert.All(root.Children.SelectMany(c => c.Children.Concat(new[] { c })), n => Assert.True(n.IsChecked));
        }

        [Fact]
        public void ParentsCheckedRecursivelyReflectTheirChildren()
        {
            var root = Tree(true, false);
            var apple = root.Children[0];

            // Apple's only seed is checked, so Apple becomes true. Banana is still unchecked, so
            // Root reads null.
            apple.Children[0].IsChecked = true;
            Assert.True(apple.IsChecked);
            Assert.Null(root.IsChecked);

            root.Children[1].Children[0].IsChecked = true;
            Assert.True(root.IsChecked);

            // Apple turns false, but Root stays null because Banana's branch is still checked.
            apple.Children[0].IsChecked = false;
            Assert.False(apple.IsChecked);
            Assert.Null(root.IsChecked);
        }

        [Fact]
        public void IsCheckedNotifiesEveryNodeThatChanges()
        {
            var root = Tree(true, true);
            var changed = new List<object>();
            // Banana seed is not watched, so its changes cannot appear in the list.
            foreach (var node in new[] { root, root.Children[0], root.Children[0].Children[0], root.Children[1] })
                node.PropertyChanged += (sender, args) => { if (args.PropertyName == "IsChecked") changed.Add(((GenericTreeNode)sender).Payload); };

            root.Children[0].IsChecked = true;

            // The assertion fixes the order: the seed first, then Root, then Apple.
            Assert.Equal(new object[] { "Apple seed", "Root", "Apple" }, changed);
        }

        [Fact]
        public void FilterPatternReachesDescendantsAndDecidesVisibility()
        {
            var root = Build((payload, parent) => new GenericFilterableTreeNodeV2(payload, parent, false, false, false));
            var apple = (GenericFilterableTreeNodeV2)root.Children[0];
            var banana = (GenericFilterableTreeNodeV2)root.Children[1];

            // "SEED" matches "Apple seed" despite the case difference. Apple fails the name match
            // but stays visible because a descendant matches.
            root.Pattern = "SEED";
            Assert.True(((GenericFilterableTreeNodeV2)apple.Children[0]).IsNameMatched);
            Assert.False(apple.IsNameMatched);
            Assert.True(apple.IsVisible);

            root.Pattern = "apple";
            Assert.True(root.IsVisible);
            Assert.False(banana.IsVisible);
            // Setting IsMatched alone leaves visibility unchanged until UpdateVisibility runs.
            banana.IsMatched = true;
            banana.UpdateVisibility();
            Assert.True(banana.IsVisible);

            root.Pattern = "";
            Assert.All(root.Children.Cast<GenericFilterableTreeNodeV2>(), n => Assert.True(n.IsVisible && !n.IsNameMatched));
        }

        [Fact]
        public void SerializeLeavesOutItemsWithASelectedAncestorAndStopsOnRequest()
        {
            var fruit = new Item("Fruit");
            var apple = new Item("Apple", fruit);
            var seed = new Item("Seed", apple);
            // Seed and Apple have Fruit, which is selected, as an ancestor, so only Fruit and Nut
            // are written, in list order. A callback returning true gives an empty string.
            IList selected = new ArrayList { seed, fruit, apple, new Item("Nut") };

            Assert.Equal("Fruit, Nut", TreeNodesHelper.SerializeTreeNodesToString(selected, () => false));
            Assert.Equal("", TreeNodesHelper.SerializeTreeNodesToString(selected, () => true));
        }
    }
}
