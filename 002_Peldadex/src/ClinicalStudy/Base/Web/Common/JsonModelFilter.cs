using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Peldadex.ClinicalStudy.Base.Web.Common
{
    /// <summary>
    /// The JSON actions answer models derived from entities, whose navigations lead back to
    /// them (and would load further rows): each model goes out with its own values only, which is
    /// what the pages read.
    /// </summary>
    public class JsonModelFilter : IResultFilter
    {
        public void OnResultExecuting(ResultExecutingContext filterContext)
        {
            var json = filterContext.Result as JsonResult;
            if (json != null && json.Data != null && !IsValue(json.Data.GetType()))
            {
                var list = json.Data as IEnumerable;
                json.Data = list != null ? (object)list.Cast<object>().Select(Values).ToList() : Values(json.Data);
            }
        }

        public void OnResultExecuted(ResultExecutedContext filterContext)
        {
        }

        private static object Values(object model)
        {
            if (model == null || IsValue(model.GetType())) return model;
            return model.GetType().GetProperties()
                .Where(p => p.GetIndexParameters().Length == 0 && IsValue(p.PropertyType))
                .ToDictionary(p => p.Name, p => p.GetValue(model, null));
        }

        private static bool IsValue(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(Guid);
        }
    }
}
