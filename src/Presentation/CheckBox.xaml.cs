/*
 * Custom checkbox view with a compiled XAML layout, exposing checked state, default text and font
 * size.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckBox : ContentView
    {
        public CheckBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Plain auto-property, so changes raise no property-change notification.
        /// </summary>
        public bool Checked { get; set; }

        public string DefaultText { get; set; }
        public FontSizeConverter FontSize { get; set; }
    }
}
