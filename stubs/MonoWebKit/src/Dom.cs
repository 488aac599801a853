// Stand-in for the web-browser engine (see WebBrowser.cs): the page's document model over an HtmlAgilityPack tree.
// What a page is asked (ids, tags, HTML and text, attributes, parents and children, Disabled, Click) answers from the
// parsed page; changing the tree other than by attributes, layout, style and script has no meaning without a renderer
// and throws NotSupportedException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using HtmlAgilityPack;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    internal abstract class Node : INode
    {
        internal readonly Document mOwner;
        internal HtmlNode mNode;

        protected Node(Document pOwner, HtmlNode pNode) { mOwner = pOwner; mNode = pNode; }

        private static NotSupportedException Unsupported() { return new NotSupportedException("the page cannot be changed here"); }

        /// <summary>
        /// Each call that would change the tree throws NotSupportedException here, where a
        /// browser's DOM inserts, replaces, removes or appends the node.
        /// </summary>
        public INode InsertBefore(INode newChild, INode refChild) { throw Unsupported(); }
        public INode ReplaceChild(INode newChild, INode oldChild) { throw Unsupported(); }
        public INode RemoveChild(INode child) { throw Unsupported(); }
        public INode AppendChild(INode child) { throw Unsupported(); }

        /// <summary>Raises the element's event; a click on a link goes to its address.</summary>
        public void FireEvent(string eventName)
        {
            NodeEventHandler lHandler = null;
            switch (eventName.ToLowerInvariant().Replace("on", ""))
            {
                case "click": lHandler = Click; break;
                case "dblclick": lHandler = DoubleClick; break;
                case "focus": lHandler = OnFocus; break;
                case "blur": lHandler = OnBlur; break;
            }
            if (lHandler != null) lHandler(this, new NodeEventArgs(this));
            List<EventHandler> lAttached;
            if (mAttached.TryGetValue(eventName.ToLowerInvariant(), out lAttached))
                foreach (EventHandler lEach in lAttached.ToList()) lEach(this, EventArgs.Empty);
            string lHref = mNode.GetAttributeValue("href", null);
            if (eventName.ToLowerInvariant() == "click" && mNode.Name == "a" && !string.IsNullOrEmpty(lHref) && !lHref.StartsWith("#"))
                mOwner.mBrowser.Navigation.Go(new Uri(new Uri(mOwner.Url), HtmlEntity.DeEntitize(lHref)).ToString());
        }

        private readonly Dictionary<string, List<EventHandler>> mAttached = new Dictionary<string, List<EventHandler>>();
        public void AttachEventHandler(string eventName, EventHandler handler)
        {
            string lName = eventName.ToLowerInvariant().Replace("on", "");
            if (!mAttached.ContainsKey(lName)) mAttached[lName] = new List<EventHandler>();
            mAttached[lName].Add(handler);
        }
        public void DetachEventHandler(string eventName, EventHandler handler)
        {
            List<EventHandler> lList;
            if (mAttached.TryGetValue(eventName.ToLowerInvariant().Replace("on", ""), out lList)) lList.Remove(handler);
        }
        public void AttachEventHandler(string eventName, Delegate handler) { AttachEventHandler(eventName, (s, e) => handler.DynamicInvoke(s, e)); }
        /// <summary>
        /// This overload does nothing, so a handler attached through the Delegate overload above
        /// stays attached, where a browser's DOM removes it.
        /// </summary>
        public void DetachEventHandler(string eventName, Delegate handler) { }

        /// <summary>
        /// Gives null where a browser's DOM gives the node's attribute collection; HasAttribute and
        /// GetAttribute read the parsed attributes instead.
        /// </summary>
        public IAttributeCollection Attributes { get { return null; } }
        public INodeList ChildNodes { get { return new ElementList(mNode.ChildNodes.Select(mOwner.Wrap).Where(N => N != null)); } }
        public INode FirstChild { get { return mOwner.Wrap(mNode.FirstChild); } }
        public INode LastChild { get { return mOwner.Wrap(mNode.LastChild); } }
        public string LocalName { get { return mNode.Name; } }
        public INode Next { get { return mOwner.Wrap(mNode.NextSibling); } }
        public IDocument Owner { get { return mOwner; } }
        public INode Parent { get { return mOwner.Wrap(mNode.ParentNode); } }
        public INode Previous { get { return mOwner.Wrap(mNode.PreviousSibling); } }
        public virtual NodeType Type { get { return NodeType.Element; } }
        public string Value { get { return HtmlEntity.DeEntitize(mNode.InnerText); } set { throw Unsupported(); } }
        public IntPtr AccessibleObject { get { return IntPtr.Zero; } }

        public event NodeEventHandler Click, DoubleClick, KeyDown, KeyPress, KeyUp, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseOver, MouseUp, OnFocus, OnBlur;

        public override int GetHashCode() { return mNode.GetHashCode(); }
        public override bool Equals(object obj) { Node lOther = obj as Node; return lOther != null && lOther.mNode == mNode; }
    }

    internal class Element : Node, IElement
    {
        internal Element(Document pOwner, HtmlNode pNode) : base(pOwner, pNode) { }

        public IElement AppendChild(IElement child) { throw new NotSupportedException("the page cannot be changed here"); }
        public void Blur() { FireEvent("blur"); }
        public void Focus() { FireEvent("focus"); }
        public bool HasAttribute(string name) { return mNode.Attributes.Contains(name); }
        public string GetAttribute(string name) { return mNode.Attributes.Contains(name) ? HtmlEntity.DeEntitize(mNode.GetAttributeValue(name, "")) : null; }
        public IElementCollection GetElementsByTagName(string id) { return mOwner.ByTag(mNode, id); }
        /// <summary>
        /// Does nothing here, since nothing is laid out; a browser scrolls the element into view.
        /// </summary>
        public void ScrollIntoView(bool alignWithTop) { }
        public void SetAttribute(string name, string value) { mNode.SetAttributeValue(name, value); }

        public IElementCollection All { get { return new ElementList(mNode.Descendants().Select(mOwner.Wrap).Where(E => E is Element)); } }
        public IElementCollection Children { get { return new ElementList(mNode.ChildNodes.Select(mOwner.Wrap).Where(E => E is Element)); } }
        /// <summary>
        /// Sizes and offsets are fixed at 0 and OffsetParent at null, since nothing is laid out; a
        /// rendering engine reports the element's layout here.
        /// </summary>
        public int ClientWidth { get { return 0; } }
        public int ClientHeight { get { return 0; } }
        public int ScrollHeight { get { return 0; } }
        public int ScrollWidth { get { return 0; } }
        public int ScrollLeft { get; set; }
        public int ScrollTop { get; set; }
        public int OffsetHeight { get { return 0; } }
        public int OffsetWidth { get { return 0; } }
        public int OffsetLeft { get { return 0; } }
        public int OffsetTop { get { return 0; } }
        public IElement OffsetParent { get { return null; } }
        public string InnerText { get { return HtmlEntity.DeEntitize(mNode.InnerText); } set { mNode.InnerHtml = HtmlDocument.HtmlEncode(value); } }
        public string InnerHTML { get { return mNode.InnerHtml; } set { mNode.InnerHtml = value; } }
        public string OuterText { get { return InnerText; } set { throw new NotSupportedException("the page cannot be changed here"); } }
        public string OuterHTML { get { return mNode.OuterHtml; } set { throw new NotSupportedException("the page cannot be changed here"); } }
        public string Style { get { return mNode.GetAttributeValue("style", ""); } set { mNode.SetAttributeValue("style", value); } }
        public int TabIndex { get { return mNode.GetAttributeValue("tabindex", 0); } set { mNode.SetAttributeValue("tabindex", value.ToString()); } }
        public string TagName { get { return mNode.Name.ToUpperInvariant(); } }
        public bool Disabled
        {
            get { return mNode.Attributes.Contains("disabled"); }
            set { if (value) mNode.SetAttributeValue("disabled", "disabled"); else mNode.Attributes.Remove("disabled"); }
        }
        public Stream ContentStream { get { return new MemoryStream(Encoding.UTF8.GetBytes(mNode.OuterHtml)); } }
    }

    internal class Text : Node
    {
        internal Text(Document pOwner, HtmlNode pNode) : base(pOwner, pNode) { }
        public override NodeType Type { get { return NodeType.Text; } }
    }

    /// <summary>The page's document: one object whose content each page that loads replaces.</summary>
    internal class Document : Node, IDocument
    {
        internal readonly WebBrowser mBrowser;
        private HtmlAgilityPack.HtmlDocument mPage = new HtmlAgilityPack.HtmlDocument();
        private readonly Dictionary<HtmlNode, Node> mWrapped = new Dictionary<HtmlNode, Node>();

        internal Document(WebBrowser pBrowser) : base(null, null) { mBrowser = pBrowser; mPage.LoadHtml(""); mNode = mPage.DocumentNode; }

        internal void Replace(string pUrl, string pHtml)
        {
            mPage = new HtmlAgilityPack.HtmlDocument();
            mPage.LoadHtml(pHtml ?? "");
            mNode = mPage.DocumentNode;
            mWrapped.Clear();
            Url = pUrl;
        }

        internal Node Wrap(HtmlNode pNode)
        {
            if (pNode == null) return null;
            if (pNode.NodeType == HtmlNodeType.Document) return this;
            Node lWrapped;
            if (!mWrapped.TryGetValue(pNode, out lWrapped))
            {
                if (pNode.NodeType == HtmlNodeType.Element) lWrapped = new Element(this, pNode);
                else if (pNode.NodeType == HtmlNodeType.Text) lWrapped = new Text(this, pNode);
                else return null;
                mWrapped[pNode] = lWrapped;
            }
            return lWrapped;
        }

        internal ElementList ByTag(HtmlNode pRoot, string pTag)
        {
            return new ElementList(pRoot.Descendants().Where(N => N.NodeType == HtmlNodeType.Element && (pTag == "*" || N.Name.Equals(pTag, StringComparison.OrdinalIgnoreCase))).Select(Wrap));
        }

        private static readonly HashSet<string> mBlocks = new HashSet<string> { "p", "div", "br", "tr", "li", "h1", "h2", "h3", "h4", "h5", "h6", "table", "form", "hr" };

        /// <summary>The page as it is shown: lines of text (strings) and links (elements), in order.</summary>
        internal List<object> Lines()
        {
            List<object> lLines = new List<object>();
            StringBuilder lLine = new StringBuilder();
            Action lEnd = () => { string s = lLine.ToString().Trim(); if (s.Length > 0) lLines.Add(s); lLine.Clear(); };
            Action<HtmlNode> lWalk = null;
            lWalk = N =>
            {
                if (N.NodeType == HtmlNodeType.Text) { lLine.Append(HtmlEntity.DeEntitize(N.InnerText).Replace("\r", " ").Replace("\n", " ")); return; }
                if (N.NodeType != HtmlNodeType.Element && N.NodeType != HtmlNodeType.Document) return;
                if (N.Name == "script" || N.Name == "style" || N.Name == "head" || (N.Name == "input" && N.GetAttributeValue("type", "") == "hidden")) return;
                if (N.Name == "a") { lEnd(); lLines.Add(Wrap(N)); return; }
                if (mBlocks.Contains(N.Name)) lEnd();
                if (N.Name == "td" || N.Name == "th") lLine.Append("   ");
                foreach (HtmlNode lChild in N.ChildNodes) lWalk(lChild);
                if (mBlocks.Contains(N.Name)) lEnd();
            };
            lWalk(mPage.DocumentNode);
            lEnd();
            return lLines;
        }

        public IAttribute CreateAttribute(string name) { throw new NotSupportedException("the page cannot be changed here"); }
        public IElement CreateElement(string tagName) { throw new NotSupportedException("the page cannot be changed here"); }
        public IElement GetElementById(string id) { return (IElement)Wrap(mPage.GetElementbyId(id)); }
        /// <summary>
        /// Always null, since nothing is laid out; a browser returns the element at that point.
        /// </summary>
        public IElement GetElement(int x, int y) { return null; }
        public IElementCollection GetElementsByTagName(string id) { return ByTag(mPage.DocumentNode, id); }
        public void Write(string text) { Replace(Url, text); }
        /// <summary>No script runs.</summary>
        public string InvokeScript(string script) { return null; }

        public IElement Active { get { return null; } }
        public string ActiveLinkColor { get; set; }
        public IElementCollection Anchors { get { return ByTag(mPage.DocumentNode, "a"); } }
        public IElementCollection Applets { get { return new ElementList(Enumerable.Empty<Node>()); } }
        public string Background { get; set; }
        public string BackColor { get; set; }
        public IElement Body { get { return (IElement)Wrap(mPage.DocumentNode.Descendants("body").FirstOrDefault()); } }
        /// <summary>
        /// Charset always reads UTF-8 and Cookie always reads empty, and their setters are ignored;
        /// a browser reports the page's charset and cookies.
        /// </summary>
        public string Charset { get { return "UTF-8"; } set { } }
        public string Cookie { get { return ""; } set { } }
        public IElement DocumentElement { get { return (IElement)Wrap(mPage.DocumentNode.Descendants("html").FirstOrDefault()); } }
        public IDocumentType DocType { get { return null; } }
        public string Domain { get { return string.IsNullOrEmpty(Url) ? "" : new Uri(Url).Host; } }
        public string ForeColor { get; set; }
        public IElementCollection Forms { get { return ByTag(mPage.DocumentNode, "form"); } }
        public IElementCollection Images { get { return ByTag(mPage.DocumentNode, "img"); } }
        public IDOMImplementation Implementation { get { return null; } }
        public string LinkColor { get; set; }
        public IElementCollection Links { get { return ByTag(mPage.DocumentNode, "a"); } }
        public IStylesheetList Stylesheets { get { return null; } }
        public string Title
        {
            get { HtmlNode lTitle = mPage.DocumentNode.Descendants("title").FirstOrDefault(); return lTitle == null ? "" : HtmlEntity.DeEntitize(lTitle.InnerText); }
            // Setting the title is ignored here; in a browser it changes the page's title element.
            set { }
        }
        public string Url { get; private set; }
        public string VisitedLinkColor { get; set; }
        public IWindow Window { get { return null; } }
        public override NodeType Type { get { return NodeType.Document; } }
        public event EventHandler LoadStopped;
    }

    /// <summary>A list of the page's elements (or nodes).</summary>
    internal class ElementList : ArrayList, IElementCollection
    {
        internal ElementList(IEnumerable<Node> pNodes) : base(pNodes.Where(N => N != null).ToList()) { }
        IElement IElementCollection.this[int index] { get { return (IElement)base[index]; } set { base[index] = value; } }
        INode INodeList.this[int index] { get { return (INode)base[index]; } set { base[index] = value; } }
        public override int GetHashCode() { return base.GetHashCode(); }
    }
}
