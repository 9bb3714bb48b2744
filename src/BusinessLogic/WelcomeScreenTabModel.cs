/*
 * Holds one welcome screen tab's label text and image value.
 */
namespace caldevik.BusinessLogic
{
    public class WelcomeScreenTabModel
    {
        public string LabelText { get; set; }
        public string WelcomeImage { get; set; }

        public WelcomeScreenTabModel() 
        {
            
        }
    }
}
