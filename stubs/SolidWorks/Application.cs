// Stands in for SolidWorks: a plain in-memory SolidWorks application. It connects add-ins, records their
// menus, command groups and tabs (so a host can list them and run their callbacks), keeps the open documents
// (read from and saved to the text format of DocumentFile.cs) and the attribute definitions. It knows no add-in
// but the ones it connected itself.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;

namespace SolidWorks.StandIn
{
    /// <summary>A menu or context-menu item added through ISldWorks.</summary>
    public class SwMenuItem
    {
        public int DocType, Cookie, Position;
        public string Item, Callback, EnableMethod, Hint;
    }

    public class SwApplication : SldWorks, Frame
    {
        /// <summary>The open documents, visible and hidden, including the models loaded for components.</summary>
        public readonly List<SwDocument> OpenDocuments = new List<SwDocument>();
        public readonly List<SwMenuItem> MenuItems = new List<SwMenuItem>();
        public readonly Dictionary<int, SwCommandManager> CommandManagers = new Dictionary<int, SwCommandManager>();
        /// <summary>The messages sent to the user.</summary>
        public readonly List<string> Messages = new List<string>();
        readonly Dictionary<int, ISwAddin> _addins = new Dictionary<int, ISwAddin>();
        readonly Dictionary<int, object> _callbacks = new Dictionary<int, object>();
        readonly Dictionary<string, SwAttributeDef> _attributeDefinitions = new Dictionary<string, SwAttributeDef>();
        readonly HashSet<int> _hiddenTypes = new HashSet<int>();
        readonly string _revision;
        SwDocument _active;
        /// <summary>The documents in the order they were last made active, the most recent last.</summary>
        readonly List<SwDocument> _activated = new List<SwDocument>();
        int _lastCookie, _lastCommandId;

        /// <param name="revision">The revision reported; the major number is the year minus 1992 (24 = 2016).</param>
        public SwApplication(string revision = "24.0.0") { _revision = revision; }

        #region Add-ins and callbacks

        /// <summary>Connects an add-in; returns its cookie, or 0 when it refused.</summary>
        public int ConnectAddin(ISwAddin addin)
        {
            int cookie = ++_lastCookie;
            _addins[cookie] = addin;
            if (addin.ConnectToSW(this, cookie)) return cookie;
            _addins.Remove(cookie);
            return 0;
        }

        public bool DisconnectAddin(int cookie)
        {
            ISwAddin addin;
            if (!_addins.TryGetValue(cookie, out addin)) return false;
            _addins.Remove(cookie);
            _callbacks.Remove(cookie);
            return addin.DisconnectFromSW();
        }

        /// <summary>Calls a callback "Method" or "Method(argument)" on the callback object of an add-in.</summary>
        public object InvokeCallback(int cookie, string callback)
        {
            int open = callback.IndexOf('(');
            string name = open < 0 ? callback : callback.Substring(0, open);
            string argument = open < 0 ? "" : callback.Substring(open + 1).TrimEnd(')');
            object target = _callbacks[cookie];
            MethodInfo method = target.GetType().GetMethod(name);
            ParameterInfo[] parameters = method.GetParameters();
            object[] arguments = parameters.Length == 0 ? new object[0]
                : new[] { Convert.ChangeType(argument, parameters[0].ParameterType, CultureInfo.InvariantCulture) };
            return method.Invoke(target, arguments);
        }

        internal int NextCommandId() { return ++_lastCommandId; }

        public object GetAddInObject(string clsid)
        {
            Guid guid;
            return Guid.TryParse(clsid, out guid) ? _addins.Values.FirstOrDefault(a => a.GetType().GUID == guid) : null;
        }

        /// <summary>The stand-in loads no add-in files (hosts connect add-ins with ConnectAddin): always 1, failed.</summary>
        public int LoadAddIn(string fileName) { return 1; }

        /// <summary>
        /// The instance handle is ignored and the call always returns true; only the callback
        /// object is kept, keyed by cookie, so InvokeCallback can find it later.
        /// </summary>
        public bool SetAddinCallbackInfo2(int instance, object addinObject, int cookie)
        {
            _callbacks[cookie] = addinObject;
            return true;
        }

        public ICommandManager GetCommandManager(int cookie)
        {
            SwCommandManager manager;
            if (!CommandManagers.TryGetValue(cookie, out manager)) CommandManagers[cookie] = manager = new SwCommandManager(this, cookie);
            return manager;
        }

        public object Frame() { return this; }
        /// <summary>The stand-in has no window: 0, the desktop.</summary>
        public long GetHWnd() { return 0; }
        public string RevisionNumber() { return _revision; }
        internal int MajorRevision { get { return int.Parse(_revision.Split('.')[0], CultureInfo.InvariantCulture); } }

        public int SendMsgToUser2(string message, int icon, int buttons)
        {
            Messages.Add(message);
            // Unlike SolidWorks, which shows a message box and returns the button the user picks,
            // this stub only records the message in Messages and always answers swMbHitOk,
            // whatever icon and buttons are asked for.
            return (int)swMessageBoxResult_e.swMbHitOk;
        }

        #endregion

        #region Menus

        /// <summary>
        /// SolidWorks gives the localized name of the menu asked for; this stub gives "&amp;Tools"
        /// for the Tools identifier and "&amp;File" for every other id.
        /// </summary>
        public string GetLocalizedMenuName(int menuId) { return menuId == (int)swMenuIdentifiers_e.swMenuIdentifierTools ? "&Tools" : "&File"; }

        /// <summary>
        /// The bitmapFile argument is ignored in this stub, unlike SolidWorks, which shows that
        /// bitmap beside the menu item.
        /// </summary>
        public int AddMenuItem5(int docType, int cookie, string menuItem, int position, string callback, string enableMethod, string hint, string bitmapFile)
        {
            string menu = menuItem.Substring(menuItem.IndexOf('@') + 1);
            int count = MenuItems.Count(m => m.DocType == docType && m.Item.Substring(m.Item.IndexOf('@') + 1) == menu);
            var item = new SwMenuItem { DocType = docType, Cookie = cookie, Item = menuItem, Position = position < 0 || position > count ? count : position, Callback = callback, EnableMethod = enableMethod, Hint = hint };
            MenuItems.Add(item);
            return item.Position;
        }

        public bool RemoveMenu(int docType, string menuItem, string callback)
        {
            return MenuItems.RemoveAll(m => m.DocType == docType && m.Item == menuItem && (string.IsNullOrEmpty(callback) || m.Callback == callback)) > 0;
        }

        #endregion

        #region Attributes

        public AttributeDef DefineAttribute(string name) { return AttributeDefinition(name); }

        /// <summary>The definition with this name; a new, unregistered one when none is known.</summary>
        internal SwAttributeDef AttributeDefinition(string name)
        {
            SwAttributeDef definition;
            if (!_attributeDefinitions.TryGetValue(name, out definition)) _attributeDefinitions[name] = definition = new SwAttributeDef(name);
            return definition;
        }

        #endregion

        #region Documents

        public object ActiveDoc { get { return _active; } }

        /// <summary>The open document with this path or title, or null.</summary>
        internal SwDocument Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string full = Path.GetFullPath(name);
            return OpenDocuments.FirstOrDefault(d => SwAssembly.SamePath(d.FullPath, full) || SwAssembly.SamePath(d.GetTitle(), name));
        }

        /// <summary>The model of a component: the open document or the file loaded hidden; null when missing.</summary>
        internal SwDocument Reference(string path)
        {
            SwDocument doc = Find(path);
            if (doc == null && File.Exists(path))
            {
                doc = DocumentFile.Read(path, this);
                doc.Reference = true;
                OpenDocuments.Add(doc);
            }
            return doc;
        }

        /// <summary>
        /// The options and configuration arguments are ignored in this stub, while SolidWorks
        /// applies the open options and opens the named configuration; warnings are always 0 here.
        /// </summary>
        public ModelDoc2 OpenDoc6(string fileName, int type, int options, string configuration, ref int errors, ref int warnings)
        {
            errors = warnings = 0;
            SwDocument doc = Find(fileName);
            if (doc == null && !File.Exists(fileName))
            {
                errors = (int)swFileLoadError_e.swFileNotFoundError;
                return null;
            }
            try
            {
                doc = doc ?? DocumentFile.Read(fileName, this);
            }
            catch (FormatException)
            {
                errors = (int)swFileLoadError_e.swGenericError;
                return null;
            }
            if ((int)doc.Type != type)
            {
                errors = (int)swFileLoadError_e.swInvalidFileTypeError;
                return null;
            }
            if (!OpenDocuments.Contains(doc)) OpenDocuments.Add(doc);
            doc.Reference = false;
            if (!_hiddenTypes.Contains(type))
            {
                doc.Visible = true;
                Activate(doc);
            }
            return doc;
        }

        public void DocumentVisible(bool visible, int type)
        {
            if (visible) _hiddenTypes.Remove(type);
            else _hiddenTypes.Add(type);
        }

        /// <summary>
        /// The silent flag is ignored, since this stub never shows a dialog either way.
        /// </summary>
        public object ActivateDoc2(string name, bool silent, ref int errors)
        {
            SwDocument doc = Find(name);
            errors = doc == null ? (int)swActivateDocError_e.swGenericActivationError : 0;
            if (doc == null) return null;
            doc.Reference = false;
            doc.Visible = true;
            return Activate(doc);
        }

        SwDocument Activate(SwDocument doc)
        {
            _activated.Remove(doc);
            _activated.Add(doc);
            return _active = doc;
        }

        public object GetOpenDocumentByName(string name) { return Find(name); }

        /// <summary>Closes a document without saving; it stays loaded while an open assembly uses it.</summary>
        public void CloseDoc(string name)
        {
            SwDocument doc = Find(name);
            if (doc == null) return;
            doc.Visible = false;
            doc.Reference = true;
            var used = new HashSet<SwDocument>(OpenDocuments.Where(d => !d.Reference).SelectMany(d => d.Tree()));
            OpenDocuments.RemoveAll(d => !used.Contains(d));
            _activated.Remove(doc);
            // the document that was active before the closed one becomes active again
            if (_active == doc) _active = _activated.LastOrDefault(d => d.Visible);
        }

        public int CopyDocument(string sourceDoc, string destDoc, object fromChildren, object toChildren, int option)
        {
            if (!File.Exists(sourceDoc)) return 1;
            SwDocument doc = DocumentFile.Read(sourceDoc, null);
            string[] from = Strings(fromChildren), to = Strings(toChildren);
            for (int i = 0; i < from.Length; i++) Replace(doc, from[i], to[i]);
            DocumentFile.Write(doc, destDoc);
            return 0;
        }

        static void Replace(SwDocument doc, string from, string to)
        {
            var assembly = doc as SwAssembly;
            if (assembly == null) return;
            for (int i = 0; i < assembly.Components.Count; i++)
            {
                SwComponent c = assembly.Components[i];
                if (SwAssembly.SamePath(c.Path, Path.GetFullPath(from)))
                    assembly.Components[i] = new SwComponent(null, Path.GetFullPath(to), c.State, c.IsVirtual, null);
            }
        }

        static string[] Strings(object value)
        {
            return value is string ? new[] { (string)value } : ((System.Collections.IEnumerable)value ?? new object[0]).Cast<object>().Select(o => (string)o).ToArray();
        }

        /// <summary>Draws the document's title, type, configuration and features into a bitmap file.</summary>
        public bool GetPreviewBitmapFile(string documentPath, string configName, string bitmapFile)
        {
            SwDocument doc = Find(documentPath) ?? (File.Exists(documentPath) ? DocumentFile.Read(documentPath, null) : null);
            if (doc == null) return false;
            using (var bitmap = new Bitmap(160, 120))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 7f))
            {
                graphics.Clear(Color.White);
                graphics.DrawRectangle(Pens.SteelBlue, 1, 1, 157, 117);
                string text = doc.GetTitle() + "\n" + (doc is SwAssembly ? "assembly" : "part") + ", " + configName + "\n" + string.Join("\n", doc.Features.Where(f => !f.Hidden).Select(f => f.Name));
                graphics.DrawString(text, font, Brushes.Black, new RectangleF(4, 4, 152, 112));
                bitmap.Save(bitmapFile, ImageFormat.Bmp);
            }
            return true;
        }

        #endregion
    }
}
