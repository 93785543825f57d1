/*
 * Lays out child RectTransforms by packing each one into the first free slot in a tree of placed
 * cells, using its sizeDelta as its size. CalculateLayoutInputHorizontal gathers the active
 * children. SetLayoutHorizontal and SetLayoutVertical each rerun the same full placement from an
 * emptied tree, driving anchors and position on both axes. Top-level nodes form a row along the
 * top edge, and each node's children sit side by side beneath it. Stacks therefore grow downward
 * until the height runs out, and then a new column starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Jalratix.Layout
{
    
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public class IrregularGridLayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        private struct Cell
        {

            public float x;
            public float y;
            public float width;
            public float height;

            public Cell(float x, float y, float width, float height)
            {
                this.x              = x;
                this.y              = y;
                this.width          = width;
                this.height         = height;
            }
        }

        /// <summary>
        /// Node in the placement tree; its children are the cells laid side by side directly below
        /// its own cell.
        /// </summary>
        private class CellTree
        {

            public Cell cell;
            public CellTree parent;
            public List<CellTree> children;

            public CellTree(Cell cell)
            {
                this.cell           = cell;
                this.children       = new List<CellTree>();
            }

            public CellTree AddChild(Cell child)
            {

                CellTree childNode  = new CellTree(child);
                childNode.parent    = this;
                this.children.Add(childNode);

                return childNode;
            }
        }

        public IrregularGridLayoutGroup() 
        { }
        
        [SerializeField] 
        protected RectOffset m_Padding = new RectOffset();

        /// <summary>
        /// The spacing to use between layout elements in the grid on both axes.
        /// </summary>
        [SerializeField]
        protected Vector2 m_Spacing = Vector2.zero;

        [System.NonSerialized] 
        private RectTransform m_Rect;
        
        [System.NonSerialized] 
        private List<RectTransform> m_RectChildren = new List<RectTransform>();

        protected DrivenRectTransformTracker m_Tracker;
        /// <summary>
        /// Zero-size root whose children are the top-row columns; it is reused and emptied at the
        /// start of each pass.
        /// </summary>
        private CellTree m_Tree = new CellTree(new Cell(0, 0, 0, 0));

        public RectOffset padding { get { return m_Padding; } set { SetProperty(ref m_Padding, value); } }
        public Vector2 spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }
        protected List<RectTransform> rectChildren { get { return m_RectChildren; } }
        protected RectTransform rectTransform { get { if (m_Rect == null) m_Rect = GetComponent<RectTransform>(); return m_Rect; } }

        /// <summary>
        /// These values come from padding and spacing only, never from child sizes. For example,
        /// padding of 10 and 10, spacing.x of 5 and 3 children give 20 + 5 * 2 = 30.
        /// </summary>
        public float minWidth { get { return padding.horizontal + spacing.x * (m_RectChildren.Count - 1); } }
        public float preferredWidth { get { return padding.horizontal + spacing.x * (m_RectChildren.Count - 1); } }
        public float flexibleWidth { get { return padding.horizontal + spacing.x * (m_RectChildren.Count - 1); } }
        public float minHeight { get { return padding.vertical + spacing.y * (m_RectChildren.Count - 1); } }
        public float preferredHeight { get { return padding.vertical + spacing.y * (m_RectChildren.Count - 1); } }
        public float flexibleHeight { get { return padding.vertical + spacing.y * (m_RectChildren.Count - 1); } }
        public int layoutPriority { get { return 0; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            m_Tracker.Clear(); 
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected override void OnDidApplyAnimationProperties()
        {
            SetDirty();
        }

        /// <summary>
        /// Clearing the tracker first lets SetChildAlongAxis re-add exactly the children placed in
        /// this pass. Children that are not RectTransforms, or are inactive in the hierarchy, are
        /// excluded.
        /// </summary>
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_Tracker.Clear();

            m_RectChildren.Clear();

            for(var i = 0; i < rectTransform.childCount; i++)
            {
                var rect = rectTransform.GetChild(i) as RectTransform;
                if(rect == null || !rect.gameObject.activeInHierarchy)
                    continue;

                m_RectChildren.Add(rect);
            }
        }

        /// <summary>
        /// Empty, because the list built in the horizontal pass serves both axes.
        /// </summary>
        public virtual void CalculateLayoutInputVertical() { }

        public virtual void SetLayoutHorizontal()
        {
            SetCellsAlongAxis(0);
        }

        public virtual void SetLayoutVertical()
        {
            SetCellsAlongAxis(1);
        }

        /// <summary>
        /// The room beside is parent's width minus each existing child's width plus spacing.x. The
        /// room below is the content height minus parent's bottom edge plus spacing.y. With a
        /// parent width of 100, one 40-wide child and spacing.x of 10, 50 remains, so a 40-wide
        /// cell fits.
        /// </summary>
        private bool CanBeSet(ref CellTree parent, ref Cell currentCell, float height, out float availableWidth, out float availableHeight) {

            float expectedWidth     = 0;

            int expectedChildren    = parent.children.Count;

            if(expectedChildren > 0)
                for(int i = 0; i < expectedChildren; i++)
                    expectedWidth   += parent.children[i].cell.width + spacing.x;

            availableWidth          = parent.cell.width - expectedWidth;
            availableHeight         = (rectTransform.rect.size.y - padding.vertical) - (parent.cell.y + parent.cell.height + (parent.parent != null ? spacing.y : 0));

            return currentCell.width <= availableWidth && currentCell.height <= availableHeight;
        }

        /// <summary>
        /// Places the cell right after parent's existing children and just under parent, then
        /// descends so the next child is tried beneath this one first.
        /// </summary>
        private void SetCell(ref CellTree parent, ref Cell currentCell, float height, float availableWidth, float availableHeight) 
        {
            currentCell.x   = (parent.cell.x + parent.cell.width) - availableWidth;
            currentCell.y   = height - availableHeight;
            parent          = parent.AddChild(currentCell);
        }

        /// <summary>
        /// Example with content height 300 and no spacing: A (100x100) opens the top row at (0,0),
        /// and B (100x80) fits under A at (0,100). C (100x150) finds only 120 below B and no width
        /// beside B under A, so it climbs to the root and starts a column at (100,0).
        /// </summary>
        private void SetCellsAlongAxis(int axis)
        {
            float height                = rectTransform.rect.size.y - padding.vertical; 

            float availableWidth        = 0;
            float availableHeight       = 0;

            CellTree current            = m_Tree;
            current.children.Clear();

            int childCount              = rectChildren.Count;

            for(int i = 0; i < childCount; i++)
            {

                Cell cell               = new Cell(0, 0, rectChildren[i].sizeDelta.x, rectChildren[i].sizeDelta.y);

                do
                {

                    // Reaching the root means no stack had room, so the cell opens a new top-row
                    // column after the last one plus spacing.x; this always ends the loop.
                    if(current.parent == null) 
                    {
                        if(current.children.Count > 0)
                            cell.x = current.children[current.children.Count-1].cell.x + current.children[current.children.Count-1].cell.width + spacing.x;

                        current = current.AddChild(cell);
                        break;
                    }

                    if(CanBeSet(ref current, ref cell, height, out availableWidth, out availableHeight))
                    {

                        SetCell(ref current, ref cell, height, availableWidth, availableHeight);
                        break;
                    }

                    // Neither beside nor below fits at this node, so retry one level up.
                    current = current.parent;

                } while(current != null);

                // Cell coordinates are measured inside the padding, so left and top padding are
                // added here.
                SetChildAlongAxis(rectChildren[i], 0, padding.left + cell.x, cell.width);
                SetChildAlongAxis(rectChildren[i], 1, padding.top  + cell.y, cell.height);
            }
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {

            if(rect == null)
                return;

            m_Tracker.Add(this, rect, DrivenTransformProperties.Anchors | DrivenTransformProperties.AnchoredPositionX | DrivenTransformProperties.AnchoredPositionY);
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
        }

        /// <summary>
        /// Equal values are ignored, so reassigning the same padding or spacing does not schedule a
        /// rebuild.
        /// </summary>
        protected void SetProperty<T>(ref T currentValue, T newValue)
        {
            if((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
                return;

            currentValue            = newValue;
            SetDirty();
        }

        protected void SetDirty()
        {
            if(!IsActive())
                return;

            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }
}
