using System;

namespace Peldadex.ClinicalStudy.Base.Modules.Common
{
  public static class Util
  {
    /// <summary>
    /// Copies public properties whose names match onto the target; value types (enums included),
    /// strings, DateTime and RelatedEnd-derived values are copied and other references are skipped.
    /// </summary>
    public static void CopyFromModel<T, TF>(T model, ref TF copyTo) where T : class
    {
      if (model == null)
      {
        return;
      }

      var sourceClassHandle = model.GetType();
      var destinationClassHandle = copyTo.GetType();

      foreach (var property in sourceClassHandle.GetProperties())
      {
        var destinationProperty = destinationClassHandle.GetProperty(property.Name);

        if (destinationProperty != null && destinationProperty.CanWrite)
        {
          try
          {
            var value = property.GetValue(model, null);
            // A null property value throws here and, like any other failure, is caught so that one
            // property cannot stop the rest being copied.
            if (value.GetType().BaseType==null )
            {
              continue;
            }
            var type = value.GetType().BaseType.Name; 
            if (type.Equals("ValueType") || type.Equals("Enum") || value.GetType().Name.Equals("String") || value.GetType().Name.Equals("DateTime") || type.Equals("RelatedEnd") )
            {
              destinationProperty.SetValue(copyTo, value, null);
            }
          }
          catch (Exception)
          {
            Console.Out.WriteLine("Error");
          }
        }
      }

    }
  }
}
