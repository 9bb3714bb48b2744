using Xamarin.Forms;

namespace caldevik.Presentation
{
	/// <summary>
	/// A welcome screen tile: its Icon image over its Label text. PageId names the server page
	/// that a dynamic tile opens.
	/// </summary>
	public class SwitchboardButton : ContentView
	{
		readonly Image imgIcon = new Image { Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.CenterAndExpand };
		readonly Xamarin.Forms.Label lblText = new Xamarin.Forms.Label { FontFamily = "Amble", FontSize = 12, TextColor = Color.Black, HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center };
		string _icon;

		public SwitchboardButton()
		{
			Content = new StackLayout
			{
				Padding = 5,
				Children = { imgIcon, lblText }
			};
		}

		public string Icon
		{
			get { return _icon; }
			set
			{
				_icon = value;
				imgIcon.Source = value;
			}
		}

		public string Label
		{
			get { return lblText.Text; }
			set { lblText.Text = value; }
		}

		public int PageId { get; set; }
	}
}
