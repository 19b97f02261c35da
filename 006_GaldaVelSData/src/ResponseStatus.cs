/*
 * Decides whether a status code counts as success for a request verb, returning false for any
 * other status and throwing NotSupportedException for a verb with no case.
 */
using System;
using System.Net;

namespace GaldaVel.SData
{
  public static class ResponseStatus
  {
    public static bool IsStatusSuccessful(RequestVerb verb, HttpStatusCode statusCode)
    {
        switch (verb)
        {
            case RequestVerb.GET:
                return ((statusCode == HttpStatusCode.Accepted) ||
                        (statusCode == HttpStatusCode.OK) ||
                        (statusCode == HttpStatusCode.NotModified));
            case RequestVerb.HEAD:
                return ((statusCode == HttpStatusCode.OK) ||
                        (statusCode == HttpStatusCode.NotModified));
            case RequestVerb.POST:
                // POST succeeds only with 201 Created, so a 200 OK reply to a POST returns false.
                return (statusCode == HttpStatusCode.Created);
            case RequestVerb.PUT:
            case RequestVerb.DELETE:
                return ((statusCode == HttpStatusCode.OK) ||
                        (statusCode == HttpStatusCode.NoContent));
        }

        throw new NotSupportedException("Verb");
    }
  }
}
