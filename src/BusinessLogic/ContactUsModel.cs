/*
 * Builds a contact location from JSON: its text fields, a Distance computed from its coordinates,
 * and one opening-hours row per element of the token's TimingsList. Each row turns a missing or
 * empty time slot into the word Closed. DisplayDistanceFormat turns Distance into display text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace caldevik.BusinessLogic
{
    public class ContactUsModel
    {
        #region Properties 
        public String Name { get; set; }

        /// <summary>
        /// Set only by the JSON constructor. It stays 0 after the parameterless constructor, or
        /// when parsing stops before the distance step.
        /// </summary>
        public double Distance { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// Latitude and Longitude keep the raw strings from JSON. Distance is derived from them
        /// once, so changing them later does not recompute it.
        /// </summary>
        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string Email { get; set; }

	    public string WebsiteUrl { get; set; }

	    public string ContactNumber { get; set; }

        public List<ContactUsOpeningHoursDetail> OpeningHours { get; set; }

        public string Pdf { get; set; }

        public string DisplayDistanceFormat
        {
            get
            {
                // Rounds to one decimal using the current culture's separator: a Distance of 3.46
                // gives 3.5 miles, and 0 gives 0.0 miles.
                return Distance.ToString("0.0") + " miles";
            }
        }
        #endregion

        #region Constructor
        public ContactUsModel()
        {
            // Starting with an empty list keeps OpeningHours non-null. The JSON constructor chains
            // here first, so it gets the same guarantee.
            OpeningHours = new List<ContactUsOpeningHoursDetail>();
        }

        /// <summary>
        /// Any failure stops parsing part-way. Fields already read keep their values, and
        /// OpeningHours can stay empty.
        /// </summary>
        public ContactUsModel(JToken token) : this()
        {
            try
            {
                Name = token.Value<string>("Name");
                ContactNumber = token.Value<string>("ContactNumber");
                Address = token.Value<string>("Address");
                Latitude = token.Value<string>("Latitude");
                Longitude = token.Value<string>("Longitude");
                Email = token.Value<string>("Email");
                WebsiteUrl = token.Value<string>("WebsiteUrl");
                Pdf = token.Value<string>("Pdf");
                // Latitude and Longitude arrive as strings with a dot as decimal separator, whatever
                // the device's culture. The distance is measured to the device position stored in
                // Global.
                Distance = new Coordinates(Double.Parse(Latitude, CultureInfo.InvariantCulture), Double.Parse(Longitude, CultureInfo.InvariantCulture)).DistanceTo(new Coordinates(Global.Gl_DeviceLatitude,Global.Gl_DeviceLongitude), UnitOfLength.Miles);

                // The distance is computed before the timings are read, so a missing or unparsable
                // Latitude or Longitude ends parsing with no opening hours loaded. If TimingsList
                // is absent, SelectToken gives null and the loop throws into the catch.
                var arrayOfRecords = token.SelectToken("TimingsList");
                // Each child becomes one row, in source order; an empty array leaves the list
                // empty without error.
                foreach (JToken record in arrayOfRecords.Children())
                {
                    var openingHoursDetail = new ContactUsOpeningHoursDetail(record);
                    this.OpeningHours.Add(openingHoursDetail);
                }
            }
            catch (Exception ex)
            {
            }
        }

        #endregion
    }

    /// <summary>
    /// One day's opening times, held as up to three text slots.
    /// </summary>
    public class ContactUsOpeningHoursDetail
    {
        #region Properties 
        public string WeekDay { get; set; }

        public string Slot1 { get; set; }

        public string Slot2 { get; set; }

        public string Slot3 { get; set; }
        #endregion

        #region Constructor
        public ContactUsOpeningHoursDetail(JToken token)
        {
            // If a read throws, the remaining reads are skipped, so the later slots stay null
            // instead of showing Closed.
            try
            {
                this.WeekDay = token.Value<string>("WeekDay");
                this.Slot1 = token.Value<string>("Slot1");
                // A missing or empty slot shows as Closed, so each slot read reaches the view as
                // text. A slot holding only spaces is kept as it is.
                if (string.IsNullOrEmpty(this.Slot1))
                {
                    this.Slot1 = "Closed";
                }
                this.Slot2 = token.Value<string>("Slot2");
                if (string.IsNullOrEmpty(this.Slot2))
                {
                    this.Slot2 = "Closed";
                }
                this.Slot3 = token.Value<string>("Slot3");
                if (string.IsNullOrEmpty(this.Slot3))
                {
                    this.Slot3 = "Closed";
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}
