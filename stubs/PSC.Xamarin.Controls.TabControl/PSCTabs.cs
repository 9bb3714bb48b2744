// Stand-in for the PSC TabControl: a PSCTabs holds one PSCTabButtons row and a PSCTab for each
// button; a button's click shows its tab and hides the others, and the first tab shows at start.
using System.Linq;
using Xamarin.Forms;

namespace PSC.Xamarin.Controls.TabControl
{
    public class PSCTabs : StackLayout
    {
        public Color SelectedColor { get; set; }
        public Color UnselectedColor { get; set; }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (child is PSCTab tab)
            {
                tab.IsVisible = Children.OfType<PSCTab>().First() == tab;
            }
        }

        internal void Select(PSCTabButton button)
        {
            var buttons = Children.OfType<PSCTabButtons>().SelectMany(row => row.Children.OfType<PSCTabButton>()).ToList();
            var tabs = Children.OfType<PSCTab>().ToList();
            int selected = buttons.IndexOf(button);
            for (int i = 0; i < tabs.Count; i++)
            {
                tabs[i].IsVisible = i == selected;
            }
            foreach (var tabButton in buttons)
            {
                tabButton.BackgroundColor = tabButton == button ? SelectedColor : UnselectedColor;
            }
        }
    }

    public class PSCTabButtons : StackLayout
    {
    }

    public class PSCTabButton : Button
    {
        public PSCTabButton()
        {
            Clicked += (sender, e) => (Parent?.Parent as PSCTabs)?.Select(this);
        }
    }

    public class PSCTab : ContentView
    {
    }
}
