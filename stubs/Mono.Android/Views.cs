// Stand-in for the Android platform: Android.Views and Android.Widget. Layouts and menus are built from the
// app's embedded resource XML; `screen` prints what they show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Database;
using Android.Host;
using Android.Widget;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags { Fullscreen = 0x400, ShowWhenLocked = 0x80000, TurnScreenOn = 0x200000 }

    public class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }
        public void AddFlags(WindowManagerFlags flags)
        {
            Flags |= flags;
            Device.Print("window flags: " + Flags);
        }
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public Context Context { get; }
        public int Id { get; set; } = -1;
        public bool Enabled { get; set; } = true;
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public event EventHandler Click;

        public bool PerformClick() { Click?.Invoke(this, EventArgs.Empty); return Click != null; }
        public bool Post(Action action) { Device.Post(action); return true; }

        public T FindViewById<T>(int id) where T : View { return All().FirstOrDefault(v => v.Id == id) as T; }
        internal virtual IEnumerable<View> All() { yield return this; }

        public static View Inflate(Context context, int resource, ViewGroup root) { return new LayoutInflater(context).Inflate(resource, root); }

        // one line for `screen`
        internal virtual string Describe()
        {
            string name = Id != -1 ? "#" + Device.ResourceName(Id) : "";
            return GetType().Name + name + (Enabled ? "" : " (disabled)");
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public void AddView(View child)
        {
            children.Add(child);
            if (child.LayoutParameters == null) child.LayoutParameters = new LayoutParams(-1, -2);
        }
        internal override IEnumerable<View> All() { return new[] { (View)this }.Concat(children.SelectMany(c => c.All())); }

        public class LayoutParams : Java.Lang.Object
        {
            public int Width { get; set; }
            public int Height { get; set; }
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string Title { get; }
        int Icon { get; }
        IMenuItem SetIcon(int iconRes);
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
    }

    class MenuItem : IMenuItem
    {
        public int ItemId { get; set; }
        public string Title { get; set; }
        public int Icon { get; set; }
        public IMenuItem SetIcon(int iconRes) { Icon = iconRes; return this; }
    }

    class Menu : IMenu
    {
        internal readonly List<MenuItem> items = new List<MenuItem>();
        public IMenuItem FindItem(int id) { return items.FirstOrDefault(i => i.ItemId == id); }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public void Inflate(int menuRes, IMenu menu)
        {
            foreach (var e in Device.ResourceXml(menuRes).Root.Elements("item"))
                ((Menu)menu).items.Add(new MenuItem { ItemId = Device.ResourceRef(Attr(e, "id")), Title = Attr(e, "title"), Icon = Device.ResourceRef(Attr(e, "icon")) });
        }
        internal static string Attr(XElement e, string name) { return e.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value; }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;
        internal LayoutInflater(Context context) { this.context = context; }

        public View Inflate(int resource, ViewGroup root)
        {
            View v = Build(Device.ResourceXml(resource).Root);
            root?.AddView(v);
            return v;
        }

        View Build(XElement e)
        {
            View v;
            switch (e.Name.LocalName)
            {
                case "TextView": v = new TextView(context); break;
                case "Button": v = new Button(context); break;
                case "EditText": v = new EditText(context); break;
                case "ImageView": v = new ImageView(context); break;
                case "ListView": v = new ListView(context); break;
                case "RelativeLayout": v = new RelativeLayout(context); break;
                case "android.support.v7.widget.Toolbar": v = new Android.Support.V7.Widget.Toolbar(context); break;
                default: v = new LinearLayout(context); break;
            }
            string id = MenuInflater.Attr(e, "id"), text = MenuInflater.Attr(e, "text"), src = MenuInflater.Attr(e, "src");
            if (id != null) v.Id = Device.ResourceRef(id);
            if (text != null) ((TextView)v).Text = text;
            if (src != null) ((ImageView)v).SetImageResource(Device.ResourceRef(src));
            foreach (var child in e.Elements()) ((ViewGroup)v).AddView(Build(child));
            return v;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum LayoutRules { Below = 3 }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; } = "";
        internal override string Describe() { return base.Describe() + " \"" + Text + "\""; }
    }

    public class EditText : TextView { public EditText(Context context) : base(context) { } }
    public class Button : TextView { public Button(Context context) : base(context) { } }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        internal int image;
        public void SetImageResource(int resId)
        {
            if (Device.ResourceName(resId) == null) throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + resId.ToString("x"));
            image = resId;
        }
        internal override string Describe() { return base.Describe() + " [" + Device.ResourceName(image) + "]"; }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public Orientation Orientation { get; set; }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            internal readonly Dictionary<LayoutRules, int> rules = new Dictionary<LayoutRules, int>();
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public void AddRule(LayoutRules verb, int subject) { rules[verb] = subject; }
        }
    }

    public interface IListAdapter
    {
        int Count { get; }
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public class ListView : ViewGroup
    {
        public ListView(Context context) : base(context) { }
        public IListAdapter Adapter { get; set; }
        public int Count { get { return Adapter?.Count ?? 0; } }
        public int SelectedItemPosition { get; private set; } = -1;
        public void SetSelection(int position) { SelectedItemPosition = position; }
        internal override string Describe()
        {
            var rows = Enumerable.Range(0, Count).Select(i => "\n    row " + i + ": " + string.Join(" ", Adapter.GetView(i, null, this).All().Skip(1).Select(v => v.Describe())));
            return base.Describe() + " (" + Count + " rows)" + string.Concat(rows);
        }
    }

    public abstract class CursorAdapter : Java.Lang.Object, IListAdapter
    {
        readonly Context context;
        protected CursorAdapter(Context context, ICursor c, bool autoRequery) { this.context = context; Cursor = c; }
        public ICursor Cursor { get; private set; }
        public int Count { get { return Cursor?.Count ?? 0; } }
        public void ChangeCursor(ICursor cursor)
        {
            var old = Cursor;
            Cursor = cursor;
            if (old != null && old != cursor) old.Close();
        }
        public View GetView(int position, View convertView, ViewGroup parent)
        {
            Cursor.MoveToPosition(position);
            View v = convertView ?? NewView(context, Cursor, parent);
            BindView(v, context, Cursor);
            return v;
        }
        public abstract View NewView(Context context, ICursor cursor, ViewGroup parent);
        public abstract void BindView(View view, Context context, ICursor cursor);
    }
}
