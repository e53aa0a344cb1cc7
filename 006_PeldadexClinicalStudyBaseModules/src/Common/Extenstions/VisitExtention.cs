/*
 * Converts visit entities (Visit, VisitStep, VisitStepVisitSequence) into their view models, and
 * converts VisitModel back into Visit. Each single-item converter creates an empty target and
 * hands the property copying to ExtentionBase.To through the private generic To wrapper. The list
 * converters loop over their input and call the single-item converters. ToVisitModelList also
 * rebuilds VisitType and Arm from the entity's navigation properties, so each Visit passed to it
 * needs both of them loaded and non-null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
// ReSharper disable PossibleNullReferenceException

using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyVisit;

namespace Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions
{
    public static class VisitExtention
    {
        #region Visits
        public static Visit ToVisit(this VisitModel visitModel)
        {
            var visit = new Visit();
            To(visitModel, ref visit);
            
            return visit;
        } 

        public static ICollection<Visit> ToVisitList(this ICollection<VisitModel> visits)
        {
            // A null input collection throws. The result is a List, so an empty input gives an
            // empty list.
            return visits.Select(v => v.ToVisit()).ToList();
        }

        public static VisitModel ToVisitModel(this Visit visit)
        {
            var visitModel = new VisitModel();
            To(visit, ref visitModel);
            return visitModel;
        }

        public static ICollection<VisitModel> ToVisitModelList(this ICollection<Visit> visits)
        {
            var collection = new Collection<VisitModel>();
            foreach (Visit visit in visits)
            {
                var item = visit.ToVisitModel();
                // Replaces whatever VisitType the copy step set with a new object that carries
                // only the id, name and code. A Visit whose VisitType or Arm is null throws
                // NullReferenceException here.
                item.VisitType = new VisitType
                {
                    VisitTypeId = visit.VisitType.VisitTypeId,
                    Name = visit.VisitType.Name,
                    Code = visit.VisitType.Code
                };
                item.Arm = new Arm { ArmId = visit.Arm.ArmId, Code = visit.Arm.Code, Name = visit.Arm.Name };
                collection.Add(item);
            }
            return collection;
        }
        #endregion

        #region Visit Steps

        public static ICollection<VisitStepModel> ToVisitStepModelList(this ICollection<VisitStep> collection)
        {
            var models = new Collection<VisitStepModel>();
            foreach (VisitStep step in collection)
            {
                models.Add(step.ToVisitStepModel());
            }
            return models;
        }

        public static VisitStepModel ToVisitStepModel(this VisitStep item)
        {
            var visitStepModel = new VisitStepModel();
            To(item, ref visitStepModel);
            return visitStepModel;
        }

        #endregion

        #region Visit Step Visit Sequences
        /// <summary>
        /// This overload shares its name with the step converter above. The compiler picks it by
        /// the collection's element type.
        /// </summary>
        public static ICollection<VisitStepVisitSequenceModel> ToVisitStepModelList(this ICollection<VisitStepVisitSequence> collection)
        {
            var models = new Collection<VisitStepVisitSequenceModel>();
            foreach (VisitStepVisitSequence sequence in collection)
            {
                models.Add(sequence.ToVisitStepVisitSequenceModel());
            }
            return models;
        }

        public static VisitStepVisitSequenceModel ToVisitStepVisitSequenceModel(this VisitStepVisitSequence item)
        {
            var sequenceModel = new VisitStepVisitSequenceModel();
            To(item, ref sequenceModel);
            return sequenceModel;
        }
        #endregion
        /// <summary>
        /// The target is passed by ref, so callers return whatever instance ExtentionBase.To leaves
        /// in the variable.
        /// </summary>
        private static void To<TF, T>(TF from, ref T to)
        {
            ExtentionBase.To(from, ref to);
        }
    }
}
