/*
 * Copies public property values from one object onto another with the same property names, using
 * reflection on both objects' runtime types. A value is copied only when it is non-null and its
 * runtime type derives directly from ValueType, Object or RelatedEnd. Errors on a single property
 * are swallowed.
 */
using System;
using System.Reflection;
namespace Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions
{
    public static class ExtentionBase
    {
        public static void To<TF, T>(TF from, ref T to)
        {
            if (from != null)
            {
                Type typeFrom = from.GetType();
                // A null target throws here, outside the try.
                Type typeTo = to.GetType();
                PropertyInfo[] props = typeFrom.GetProperties();
                PropertyInfo toProp;
                foreach (PropertyInfo prop in props)
                {
                    // Properties match by name only, so a type mismatch surfaces as an exception
                    // from SetValue.
                    toProp = typeTo.GetProperty(prop.Name);
                    if (toProp != null && toProp.CanWrite)
                    {
                        try
                        {
                            var valueProp = prop.GetValue(from, null);
                            if (valueProp != null)
                            {
                                Type baseType = valueProp.GetType().BaseType;
                                // For example, an int or string is copied, but an enum (base Enum)
                                // or a subclass of another class is skipped.
                                if (baseType != null && (baseType.Name.Equals("ValueType") || baseType.Name.Equals("Object") || baseType.Name.Equals("RelatedEnd")))
                                {
                                    toProp.SetValue(to, valueProp, null);
                                }
                            }
                        }
                        catch
                        {
                            // The loop then continues with the next property.
                            Console.Out.WriteLine("Error");
                        }
                    }
                }
            }
        }
    }
}
