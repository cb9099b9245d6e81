/*
 * Spatial index that files entities by their x, y position in square nodes, starting from a
 * 4096-unit root at the origin. A leaf takes up to 16 entities; the next Add splits it into four
 * half-size quadrants and moves its contents down. Get collects the contents of every leaf whose
 * square overlaps a rectangle. An entity that moves must be filed again with Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox
{
    public class QuadTree
    {
        const int bucket = 16;
        const int min = 64;
        private int size = 4096;

        public int Size
        {
            get { return size; }
            // Rounded down to a multiple of 32: 1000 becomes 992.
            set { size = value - value % 32; }
        }

        private double x;
        private double y;

        public QuadTree parent;
        public List<Entity> contents = new List<Entity>();
        public List<QuadTree> children;

        public QuadTree Root
        {
            get
            {
                if (parent != null)
                    return parent.Root;
                else
                    return this;
            }
        }

        int Corner(double x, double y)
        {
            int size = this.size / 2;
            // Quadrant index: 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right, in the same
            // order as the children Split creates; points outside the node still map to the nearer
            // side.
            return (x - this.x < size ? 0 : 1) + ((y - this.y < size) ? 0 : 2);
        }

        int Corner(Entity ent)
        {
            int size = this.size / 2;
            return (ent.x - x < size ? 0 : 1) + ((ent.y - y < size) ? 0 : 2);
        }

        public void Add(Entity ent)
        {
            if (contents != null)
            {
                // A leaf stops splitting once half its size is under 64, so the smallest leaves
                // are 64 wide and can hold more than 16.
                if (contents.Count < bucket || this.size / 2 < min)
                {
                    contents.Add(ent);
                    return;
                }

                Split();
                foreach(Entity inside in contents)
                    children[Corner(inside)].Add(inside);

                // A null contents list marks the node as internal from here on.
                contents = null;
            }

            children[Corner(ent)].Add(ent);
        }

        public void Remove(Entity ent)
        {
            // Every child is searched rather than the one ent's position points to, so the entity
            // is found even after its coordinates have changed.
            if (contents != null)
                contents.Remove(ent);
            else
                foreach (QuadTree child in children)
                    child.Remove(ent);
        }

        public void Reset(Entity ent)
        {
            Remove(ent);
            Add(ent);
        }

        public bool Overlaps(double l, double t, double w, double h)
        {
            return (l + w >= this.x && l <= this.x + size && t + h > this.y && t <= this.y + size);
        }

        public void Get(double l, double t, double w, double h, ref List<Entity> results)
        {
            // A leaf returns all of its entities, so results can include some outside the
            // rectangle; the rectangle only prunes subtrees.
            if (contents != null)
                results.AddRange(contents);
            else
                foreach (QuadTree child in children)
                    if (child.Overlaps(l, t, w, h))
                        child.Get(l, t, w, h, ref results);
        }

        void Split()
        {
            int size = this.size / 2;
            children = new List<QuadTree>() {
                new QuadTree() { parent = this, size = size, x = this.x, y = this.y },
                new QuadTree() { parent = this, size = size, x = this.x + size, y = this.y },
                new QuadTree() { parent = this, size = size, x = this.x, y = this.y + size },
                new QuadTree() { parent = this, size = size, x = this.x + size, y = this.y + size }
            };
        }

        public void Draw(double x, double y)
        {
            if(contents != null)
            {
                Renderer.ColorBox((int)(this.x + x), (int)(this.y + y), size / 4, size / 4,
                    new Color(1f, 1f, 1f, 0.4f), 1);
            }
            else
            {
                foreach (QuadTree child in children)
                    child.Draw(x, y);
            }
        }
    }
}
