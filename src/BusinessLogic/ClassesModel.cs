/*
 * Holds one class record and fills Id, Title and Pdf from a JSON token, keeping Pdf as the string
 * given.
 */
using Newtonsoft.Json.Linq;

namespace caldevik.BusinessLogic
{
    public class ClassesModel
    {
        #region Properties 
        public int Id { get; set; }

        public string Title { get; set; }

        public string Pdf { get; set; }
        #endregion

        #region Constructor
        public ClassesModel()
        {
        }

        /// <summary>
        /// No exception is caught here, so a non-numeric Id throws out of the constructor.
        /// </summary>
        public ClassesModel(JToken token)
        {
            this.Id = token.Value<int>("Id");
            this.Title = token.Value<string>("Title");
            this.Pdf = token.Value<string>("Pdf");
        }
        #endregion
    }
}
