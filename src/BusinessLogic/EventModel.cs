/*
 * Holds one event read from JSON and derives display values from its date: a long date-and-time
 * string, a three-letter upper-case month and the day of the month. The date starts as today and
 * the attendee list as empty, so the display members work after either constructor. The JSON
 * constructor never fills EventAttendes; it changes only when the property is assigned.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace caldevik.BusinessLogic
{
    public class EventModel
    {
        #region Properties 
        public int Id { get; set; }

        public string EventName { get; set; }

        public string Description { get; set; }

        public string ImgUrl { get; set; }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public DateTime EventDate
        {
            get
            {
                return _eventDate;
            }
            set
            {
                _eventDate = value;
            }
        }
        /// <summary>
        /// Today at midnight until EventDate is set. It stays so if reading EventDate from JSON
        /// fails.
        /// </summary>
        DateTime _eventDate = DateTime.Today;

        public string Location { get; set;}

        public List<EventAttendesModel> EventAttendes
        {
            get
            {
                return _eventAttendes;
            }
            set
            {
                _eventAttendes = value;
            }
        }

        /// <summary>
        /// Starts empty so EventAttendes is never null unless a caller assigns null.
        /// </summary>
        List<EventAttendesModel> _eventAttendes = new List<EventAttendesModel>();

        //display properties
        public String DisplayDate
        {
            get
            {
                // Joins the full month name, day, year and short time. The month name and time
                // format follow the current culture, while the comma and the word at are fixed.
                return _eventDate.ToString("MMMM") + " " + _eventDate.Day + ", " + _eventDate.Year + " at " + _eventDate.ToShortTimeString();
            }
        }

        public string MonthName
        {
            get
            {
                // Keeps the first three letters of the culture's month name in upper case: March
                // gives MAR.
                return _eventDate.ToString("MMMM").Substring(0, 3).ToUpper();
            }
        }

        public int DateOfMonth
        {
            get
            {
                return _eventDate.Day;
            }
        }
        #endregion

        #region Constructor
        public EventModel()
        {
        }

        public EventModel(JToken token)
        {
            try
            {
                this.Id = token.Value<int>("Id");
                this.EventName = token.Value<string>("EventName");
                this.Description = token.Value<string>("Description");
                this.ImgUrl = token.Value<string>("ImgUrl");
                this.Location = token.Value<string>("Location");
                this.Latitude = token.Value<string>("Latitude");
                this.Longitude = token.Value<string>("Longitude");
                // EventDate is read last, so a date that fails to convert leaves every other field
                // set and the date at today.
                this.EventDate = token.Value<DateTime>("EventDate");
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}
