namespace GaldaVel.SData 
{
    /// <summary>
    /// The RequestVerbs extension methods.
    /// </summary>
    public static class RequestVerbExtensions
    {
        /// <summary>
        /// Determines whether the request verb is Delete.
        /// </summary>
        /// <param name="verb">The verb.</param>
        /// <returns>True if delete.</returns>
        public static bool IsDelete(this RequestVerb verb)
        {
            // Direct enum comparisons; these helpers only give names to checks against RequestVerb
            // values.
            return verb == RequestVerb.DELETE;
        }

        /// <summary>
        /// Determines whether the request verb is Get.
        /// </summary>
        /// <param name="verb">The verb.</param>
        /// <returns>True if Get.</returns>
        public static bool IsGet(this RequestVerb verb)
        {
            return verb == RequestVerb.GET;
        }

        /// <summary>
        /// Determines whether the request verb is Head.
        /// </summary>
        /// <param name="verb">The verb.</param>
        /// <returns>True if Head.</returns>
        public static bool IsHead(this RequestVerb verb)
        {
            return verb == RequestVerb.HEAD;
        }

        /// <summary>
        /// Determines whether the request verb is Patch.
        /// </summary>
        /// <param name="verb">The verb.</param>
        /// <returns>True if Patch.</returns>
        public static bool IsPatch(this RequestVerb verb)
        {
            return verb == RequestVerb.PATCH;
        }

        /// <summary>
        /// Determines whether the request verb is Post.
        /// </summary>
        /// <param name="verb">The verb.</param>
        /// <returns>True if Post.</returns>
        public static bool IsPost(this RequestVerb verb)
        {
            return verb == RequestVerb.POST;
        }

        /// <summary>
        /// Determines whether the request verb is Put.
        /// </summary>
        /// <param name="verb">The verb.</param>
        /// <returns>True if Put.</returns>
        public static bool IsPut(this RequestVerb verb)
        {
            return verb == RequestVerb.PUT;
        }
    }
}
