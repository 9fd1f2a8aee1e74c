using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using DraroVo.Models;

namespace DraroVo.classes.Responses
{
    /// <summary>Reads the reply of GetProfileVisit (a dictionary of the ProfileVisit fields) into a ProfileVisit.</summary>
    public static class ProfileVisitResponse
    {
        public static ProfileVisit From(Dictionary<string, object> reply)
        {
            if (reply == null)
                return null;
            try { return JObject.FromObject(reply).ToObject<ProfileVisit>(); }
            catch (Exception) { return null; }
        }
    }
}
