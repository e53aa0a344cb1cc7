/*
 * Fluent helpers that build a PropertyMapper's entry list by pairing an O1 property expression
 * with an O2 one.
 */
using System;
using System.Linq.Expressions;

namespace Peldadex.ClinicalStudy.Base.Modules.Rules.Mapping {

    public static class FluentPropertyMapping {

      public static PropertyMapper<O1, O2> Property<O1, O2>(this PropertyMapper<O1, O2> mapper, Expression<Func<O1, object>> expression) {
        mapper.Entries.Add(new MapEntry<O1, O2> {
          Left = new PropertySpecifier<O1>(expression)
        });
        return mapper;
      }

      public static PropertyMapper<O1, O2> MapsTo<O1, O2>(this PropertyMapper<O1, O2> mapper, Expression<Func<O2, object>> expression) {
        // This writes to the last entry, so each MapsTo must follow a Property call. With no
        // entries the index is -1, and a second MapsTo overwrites the same pair.
        mapper.Entries[mapper.Entries.Count - 1].Right = new PropertySpecifier<O2>(expression);
        return mapper;
      }

    }
}
