/*
 * Holds one document's id, title and PDF value, set either through the setters or from a JSON
 * token's Id, Title and Pdf keys.
 */
using Newtonsoft.Json.Linq;

namespace caldevik.BusinessLogic
{
    public class DocumentModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Pdf { get; set; }

        public DocumentModel() 
        {
        }

        public DocumentModel(JToken token)
        {
            Id = token.Value<int>("Id");
            Title = token.Value<string>("Title");
            Pdf = token.Value<string>("Pdf");
        }

    }
}
