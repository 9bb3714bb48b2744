/*
 * Holds one about-us record and fills its Id, Title and Description from a JSON token.
 */
using Newtonsoft.Json.Linq;

namespace caldevik.BusinessLogic
{
    public class AboutUsModel
    {
        #region Properties 
        public int Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }
        #endregion

        #region Constructor
        public AboutUsModel()
        {
        }

        /// <summary>
        /// Each property is read by key. A key missing from the token reads as null, or as 0 for
        /// Id. An Id that cannot convert to int throws to the caller, since nothing here catches
        /// it.
        /// </summary>
        public AboutUsModel(JToken token)
        {
            this.Id = token.Value<int>("Id");
            this.Title = token.Value<string>("Title");
            this.Description = token.Value<string>("Description");
        }
        #endregion
    }
}
