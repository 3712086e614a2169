using System.Collections.ObjectModel;


namespace CommonLibrary
{
    /// <summary>
    /// Interface contains everything necessary for a single item in
    /// a non-flat (i.e. tree-like) structure.  Contains information about
    /// both children and parent in a tree-like structure.  
    /// </summary>
    public interface ITraversableTreeNode
    {
        /// <summary>
        /// Null for the root of the tree.
        /// </summary>
        ITraversableTreeNode ParentNode { get; }

        /// <summary>
        /// Collection in which each item must either directly implement this interface
        /// (ITraversableTreeNode), or implement an interface that derives from
        /// this one.  This enables the GUI to just call back
        /// on the base interface to work its way down the tree.
        /// </summary>
        ObservableCollection<ITraversableTreeNode> ChildrenNodes { get; }

    }
    
}
