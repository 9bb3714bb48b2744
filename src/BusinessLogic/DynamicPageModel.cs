/*
 * Holds one dynamic page's Id, Title and Description, read from a JSON token.
 */
using Newtonsoft.Json.Linq;
using System;

namespace caldevik.BusinessLogic
{
    public class DynamicPageModel 
    {
        #region Properties
        public int Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }
        #endregion

        #region Constructor 

        public DynamicPageModel()
        {
        }

        public DynamicPageModel(JToken token)
        {
            // A read that throws, such as a non-numeric Id, is caught. The page keeps the fields
            // set before that read, and the rest stay at their defaults.
            try
            {
                this.Id = token.Value<int>("Id");
                this.Title = token.Value<string>("Title");
                this.Description = token.Value<string>("Description");
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}
