// Stand-in for the phone's screen: the top page as text, one line each, in tree order: the visible
// labels, buttons, tiles, entries, list rows, pictures, WebView sources, map pins and the carousel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace PhoneStandIn
{
    /// <summary>
    /// Turns the top page into a flat list of items by walking its logical tree depth first; a
    /// hidden element hides its whole branch. There is one item for each visible label, button,
    /// tap-able view, entry, picture, web view, map pin, carousel or list row. Each item that can
    /// be tapped carries an action that first checks the element and all its ancestors are enabled.
    /// Unlike a real screen, nothing here is drawn or touched. A picture tap goes to the last
    /// button found whose bounds cover the picture's centre, and those bounds leave out translation
    /// and scaling, which a real touch would honour.
    /// </summary>
    public sealed class ScreenItem
    {
        public ScreenItem(string kind, string text, Element element, Func<bool> tap = null)
        {
            Kind = kind;
            Text = text ?? "";
            Element = element;
            TapAction = tap;
        }

        public string Kind { get; }
        public string Text { get; }
        public Element Element { get; }
        Func<bool> TapAction { get; }

        public bool Tappable => TapAction != null;

        /// <summary>Taps the item; false when it does not respond (disabled).</summary>
        public bool Tap() => TapAction();

        public override string ToString() => Kind + ": " + Text;
    }

    public static class Screen
    {
        public static List<string> Render(Page page)
        {
            var lines = new List<string> { "=== " + (page?.GetType().Name ?? "(no page)") + " ===" };
            lines.AddRange(Items(page).Select(item => item.ToString()));
            return lines;
        }

        public static List<ScreenItem> Items(Page page)
        {
            var items = new List<ScreenItem>();
            if (page != null)
            {
                Walk(page, items, page);
            }
            return items;
        }

        static IEnumerable<Element> Children(Element element) => ((IElementController)element).LogicalChildren;

        static void Walk(Element element, List<ScreenItem> items, Page page)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            switch (element)
            {
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    items.Add(new ScreenItem("tile", string.Join(" ", Labels(view)), view, () =>
                    {
                        if (!Enabled(view))
                        {
                            return false;
                        }
                        foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        {
                            recognizer.SendTapped(view);
                        }
                        return true;
                    }));
                    return;
                case Button button:
                    if (!string.IsNullOrEmpty(button.Text))
                    {
                        items.Add(new ScreenItem("button", button.Text, button, () => Click(button)));
                    }
                    return;
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                    {
                        items.Add(new ScreenItem("label", label.Text, label));
                    }
                    return;
                case Entry entry:
                    items.Add(new ScreenItem("entry", entry.Placeholder + " = " + entry.Text, entry));
                    return;
                case Image image when image.Source is UriImageSource source:
                    items.Add(new ScreenItem("picture", source.Uri.OriginalString, image, () => TapAt(page, image)));
                    return;
                case WebView webView:
                    items.Add(new ScreenItem("web", Describe(webView.Source), webView));
                    return;
                case Map map:
                    foreach (var pin in map.Pins)
                    {
                        items.Add(new ScreenItem("pin", string.Format(CultureInfo.InvariantCulture, "{0} ({1}, {2})", pin.Label, pin.Position.Latitude, pin.Position.Longitude), map));
                    }
                    return;
                case CarouselView carousel:
                    items.Add(new ScreenItem("carousel", Describe(carousel), carousel));
                    return;
                case ListView listView:
                    var cells = listView.TemplatedItems;
                    for (int i = 0; i < cells.Count; i++)
                    {
                        int index = i;
                        Cell cell = cells[index];
                        var texts = cell is ViewCell viewCell && viewCell.View != null ? Labels(viewCell.View) : new List<string>();
                        items.Add(new ScreenItem("row", string.Join(" | ", texts), listView, () =>
                        {
                            if (!Enabled(listView))
                            {
                                return false;
                            }
                            listView.NotifyRowTapped(index, cell);
                            return true;
                        }));
                    }
                    return;
                case TableView tableView:
                    foreach (var section in tableView.Root)
                    {
                        foreach (var cell in section)
                        {
                            if (cell is ViewCell viewCell && viewCell.View != null)
                            {
                                Walk(viewCell.View, items, page);
                            }
                        }
                    }
                    return;
            }
            foreach (var child in Children(element).ToList())
            {
                Walk(child, items, page);
            }
        }

        /// <summary>The label texts in a view, in tree order: the visible ones, or all with hiddenToo.</summary>
        static List<string> Labels(Element element, bool hiddenToo = false)
        {
            var texts = new List<string>();
            if (!hiddenToo && element is VisualElement visual && !visual.IsVisible)
            {
                return texts;
            }
            if (element is Label label)
            {
                if (!string.IsNullOrEmpty(label.Text))
                {
                    texts.Add(label.Text);
                }
                return texts;
            }
            foreach (var child in Children(element))
            {
                texts.AddRange(Labels(child, hiddenToo));
            }
            return texts;
        }

        static bool Enabled(VisualElement element)
        {
            for (Element e = element; e != null; e = e.Parent)
            {
                if (e is VisualElement visual && !visual.IsEnabled)
                {
                    return false;
                }
            }
            return true;
        }

        static bool Click(Button button)
        {
            if (!Enabled(button))
            {
                return false;
            }
            ((IButtonController)button).SendClicked();
            return true;
        }

        /// <summary>A tap on a picture lands on the topmost button that covers its centre.</summary>
        static bool TapAt(Page page, VisualElement target)
        {
            var bounds = Absolute(target);
            var point = new Point(bounds.Center.X, bounds.Center.Y);
            var buttons = new List<Button>();
            CollectButtons(page, buttons);
            var hit = buttons.LastOrDefault(button => Absolute(button).Contains(point));
            return hit != null && Click(hit);
        }

        static void CollectButtons(Element element, List<Button> buttons)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            if (element is Button button)
            {
                buttons.Add(button);
            }
            foreach (var child in Children(element))
            {
                CollectButtons(child, buttons);
            }
        }

        static Rectangle Absolute(VisualElement element)
        {
            var bounds = element.Bounds;
            for (var parent = element.Parent as VisualElement; parent != null && !(parent is Page); parent = parent.Parent as VisualElement)
            {
                bounds = bounds.Offset(parent.X, parent.Y);
                if (parent is ScrollView scroll)
                {
                    bounds = bounds.Offset(-scroll.ScrollX, -scroll.ScrollY);
                }
            }
            return bounds;
        }

        static string Describe(WebViewSource source)
        {
            switch (source)
            {
                case UrlWebViewSource url:
                    return url.Url;
                case HtmlWebViewSource html:
                    return "html " + (html.Html ?? "").Replace("\r", " ").Replace("\n", " ");
                default:
                    return "";
            }
        }

        /// <summary>The position and the current slide's text.</summary>
        static string Describe(CarouselView carousel)
        {
            var slides = (carousel.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            string text = "";
            if (carousel.Position >= 0 && carousel.Position < slides.Count && carousel.ItemTemplate != null)
            {
                var slide = (View)carousel.ItemTemplate.CreateContent();
                slide.BindingContext = slides[carousel.Position];
                text = string.Join(" ", Labels(slide, hiddenToo: true));
            }
            return (carousel.Position + 1) + "/" + slides.Count + " " + text;
        }
    }
}
