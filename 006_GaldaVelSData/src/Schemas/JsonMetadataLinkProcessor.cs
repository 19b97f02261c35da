/*
 * Turns the $links section of a type's JSON metadata into five verb flags and one URL prototype,
 * which the type reads through IsMethodEnabled and Prototype. The empty constructor leaves every
 * flag false and the prototype empty, so a type with no $links reports no capabilities.
 */
using System;
using System.Collections.Generic;

namespace GaldaVel.SData.Schemas
{
    public class JsonMetadataLinkProcessor
    {
        public const string CanPost = "CanPost";
        public const string CanPut = "CanPut";
        public const string CanPatch = "CanPatch";
        public const string CanGet = "CanGet";
        public const string CanDelete = "CanDelete";

        /// <summary>
        /// Keyed by the Can* constants rather than by HTTP verbs. Every key starts false, and only
        /// the dictionary constructor sets any of them to true.
        /// </summary>
        private Dictionary<string, bool> _links = new Dictionary<string, bool>
                                                      {
                                                          {CanPost, false},
                                                          {CanPut, false},
                                                          {CanPatch, false},
                                                          {CanGet, false},
                                                          {CanDelete, false}
                                                      };

        private string _prototype = "";

        public JsonMetadataLinkProcessor()
        {

        }
        public JsonMetadataLinkProcessor(Dictionary<string,object> links)
        {
            string method;

            // The outer keys are not used, and each value must be a nested dictionary. An entry
            // with $method only raises a flag. Only an entry without $method can supply the
            // prototype, so with several such $url entries the last one read wins.
            foreach (KeyValuePair<string,object> keyvalues in links)
            {
                var link = (Dictionary<string,object>)keyvalues.Value;

                if (link.ContainsKey("$method"))
                {
                    method = (string)link["$method"];

                    // Verb matching is exact and case-sensitive, so "post" or "Post" enables
                    // nothing, and an unknown verb is skipped.
                    if (method.Equals("POST"))
                    {
                        _links[CanPost] = true;
                    }
                    if (method.Equals("PUT"))
                    {
                        _links[CanPut] = true;
                    }
                    if (method.Equals("PATCH"))
                    {
                        _links[CanPatch] = true;
                    }
                    if (method.Equals("GET"))
                    {
                        _links[CanGet] = true;
                    }
                    if (method.Equals("DELETE"))
                    {
                        _links[CanDelete] = true;
                    }

                }
                else if (link.ContainsKey("$url"))
                {
                    _prototype = (string)link["$url"];
                }
            }
        }

        /// <summary>
        /// Is the method enabled in the link processing, i.e. does the
        /// capability on the metadata exist in the registered set?
        /// </summary>
        /// <param name="method"></param>
        /// <returns></returns>
        public bool IsMethodEnabled(string method)
        {
            // An unknown name falls through to false. This includes a raw verb such as "POST"
            // passed instead of the CanPost constant.
            bool result = false;
            if ( _links.ContainsKey(method) )
            {
                result = _links[method];
            }
            return result;
        }

        public string Prototype
        {
            get
            {
                return _prototype;
            }
        }

    }
}
