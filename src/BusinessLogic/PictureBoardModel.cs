/*
 * Holds one picture board file entry, with its id, file and thumbnail URLs, file type and creation
 * date, read from a JSON token or set directly.
 */
using Newtonsoft.Json.Linq;
using System;

namespace caldevik.BusinessLogic
{
    public class PictureBoardModel
    {
        public int Id { get; set; }
        public string FileUrl { get; set; }
        public string ThumbFileUrl { get; set; }
        public int FileType { get; set; }
        public DateTime CreatedDate { get; set; }

        public PictureBoardModel() 
        {
            
        }

        public PictureBoardModel(JToken token)
        {
            // Values are read in order and the first failure ends reading, so a bad CreatedDate
            // leaves ThumbFileUrl null.
            try
            {
                //details
                Id = token.Value<int>("Id");
                FileUrl = token.Value<string>("FileUrl");
                FileType = token.Value<int>("FileType");
                CreatedDate = token.Value<DateTime>("CreatedDate");
                ThumbFileUrl = token.Value<string>("ThumbFileUrl");
            }
            catch(Exception e)
            {
                //picture detail not found
            }
        }
    }
}
