/*
 * Holds one Taekwondo term with a title, subtitle and description, filled from a JSON token.
 */
using Newtonsoft.Json.Linq;

namespace caldevik.BusinessLogic
{
    public class TaekwondoTermsModel
    {
        #region Properties 
        public int Id { get; set; }

        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string Description { get; set; }
        #endregion

        #region Constructor
        public TaekwondoTermsModel()
        {
        }

        /// <summary>
        /// Nothing is caught here, so a token whose Id cannot convert to int throws out of the
        /// constructor.
        /// </summary>
        public TaekwondoTermsModel(JToken token)
        {
            this.Id = token.Value<int>("Id");
            this.Title = token.Value<string>("Title");
            this.SubTitle = token.Value<string>("SubTitle");
            this.Description = token.Value<string>("Description");
        }
        #endregion
    }
}
