namespace caldevik.BusinessLogic
{
    public class MoreButtonModel
    {
        private bool _isDynamicPage;

        public string ButtonTitle { get; set; }
        public string ButtonIcon { get; set; }
        /// <summary>
        /// Fixed at construction; there is no setter.
        /// </summary>
        public bool IsDynamicPage { get { return _isDynamicPage; } }
        public int DynamicPageId { get; set; }

        /// <summary>
        /// Buttons default to static pages; DynamicPageId is meaningful only when isDynamic is
        /// true.
        /// </summary>
        public MoreButtonModel(bool isDynamic = false)
        {
            this._isDynamicPage = isDynamic;
        }

    }
}
