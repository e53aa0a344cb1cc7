/*
 * Manages study visits and the forms and labs attached to each visit, and renders that mapping as
 * an HTML grid. Each instance creates its own SQL unit of work, AppointmentService and
 * FormService. Writes to visits and visit-form links go through the unit of work, and each method
 * saves them with one Commit at its end. Form lists and visit-form lookups are delegated to the
 * two services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Data.EF;
using System.Data.Entity;
using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;
using Peldadex.ClinicalStudy.Base.Modules.Common;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyVisit;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services
{
    public class MatrixService : IMatrixService
    {
        private readonly IUnitOfWork _unitOfWork;

        /// <summary>
        /// These services are created here and do not use the UnitOfWork property, so overriding
        /// that property does not affect them.
        /// </summary>
        private readonly IAppointmentService _appointmentService = new AppointmentService();
        private readonly IFormService _formService = new FormService();

        public MatrixService()
        {
            _unitOfWork = new SqlUnitOfWork();
        }

        /// <summary>
        /// It is virtual, and every visit method reads the store through this property rather than
        /// the field, so a subclass can substitute the unit of work.
        /// </summary>
        public virtual IUnitOfWork UnitOfWork
        {
            get { return _unitOfWork; }
        }

        #region Methods - IMatrixService

        public virtual string MatrixMappingHTML()
        {
            return GetMatrixMappingHTML();
        }

        /// <summary>
        /// Replaces the visit's whole form list. Existing links are marked for deletion, then one
        /// link is added per array entry, duplicates included, and nothing is saved until the
        /// single Commit. An empty array leaves the visit with no forms.
        /// </summary>
        public virtual void CreateVisitToFormMap(int visitId, int[] formIdArray)
        {
            var visForms = UnitOfWork.VisitForms.Where(vf => vf.VisitId == visitId);
            foreach (var visForm in visForms)
            {
                UnitOfWork.VisitForms.DeleteObject(visForm);
            }

            foreach (var formId in formIdArray)
            {
                var visForm = new VisitForm
                {
                    VisitId = visitId, 
                    FormId = formId
                };
                UnitOfWork.VisitForms.AddObject(visForm);
            }
            UnitOfWork.Commit();
        }

        public virtual void CreateVisit(VisitModel visit)
        {
            UnitOfWork.Visits.AddObject(visit.ToVisit());
            UnitOfWork.Commit();
        }

        public virtual ICollection<StudyFormModel> GetActiveForms(StudyFormType formType)
        {
            return _formService.GetForms(StudyStatus.ActiveStatus, formType);
        }

        public virtual VisitModel GetVisit(int visitId)
        {
            // Single throws InvalidOperationException when no visit has this id or more than one
            // does; UpdateVisit and DeleteVisit follow the same rule.
            return UnitOfWork.Visits.Where(v => v.VisitId == visitId).Single().ToVisitModel();
        }

        public virtual ICollection<StudyFormModel> GetVisitMappedForms(int visitId, StudyFormType formType)
        {
            return _appointmentService.GetFormsForVisit(visitId, formType);
        }

        public ICollection<VisitModel> GetVisits()
        {
            // Include eagerly loads each visit's VisitType and Arm, and ToList runs the query
            // before the conversion to models.
            return UnitOfWork.Visits.Include("VisitType").Include("Arm").ToList().ToVisitModelList();
        }

        public void UpdateVisit(VisitModel visitModel)
        {
            Visit visitEf = UnitOfWork.Visits.Where(v => v.VisitId == visitModel.VisitId).Single();
            Util.CopyFromModel(visitModel, ref visitEf);
            // The stamp is set after the copy, so this UTC time wins over any UpdatedOn that the
            // model carries.
            visitEf.UpdatedOn = DateTime.UtcNow;
            UnitOfWork.Commit();
        }

        /// <summary>
        /// formsId maps FormId to the new SortOrder; with forms 4 and 9 mapped and {4:2, 9:1}, form
        /// 9 sorts first. Every form mapped to the visit needs a key, or the indexer throws
        /// KeyNotFoundException before Commit. Keys for unmapped forms are ignored.
        /// </summary>
        public void UpdateVisitFormsOrder(int visitId, Dictionary<int, int> formsId)
        {
            var visForms = UnitOfWork.VisitForms.Where(vf => vf.VisitId == visitId);
            foreach (var mappedForm in visForms)
            {
                // Selects the same row as mappedForm, so each mapped form gets its order written
                // exactly once.
                var visForm = UnitOfWork.VisitForms.Where(v => v.VisitId == visitId && v.FormId == mappedForm.FormId).Single();
                visForm.SortOrder = formsId[mappedForm.FormId];
            }
            UnitOfWork.Commit();
        }

        public void DeleteVisit(int visitId)
        {
            var visit = UnitOfWork.Visits.Where(v => v.VisitId == visitId).Single();
            UnitOfWork.Visits.DeleteObject(visit);
            UnitOfWork.Commit();
        }

        #endregion

        #region Methods - Private

        /// <summary>
        /// Columns follow the order of the visits collection, and every row walks that same
        /// collection, so each X lines up under its visit header.
        /// </summary>
        private string GetMatrixMappingHTML()
        {
            var html = new StringBuilder();

            ICollection<StudyFormModel> dynamicForms = _formService.GetForms(StudyStatus.ActiveStatus, StudyFormType.DynamicForm);
            ICollection<StudyFormModel> dynamicLabs = _formService.GetForms(StudyStatus.ActiveStatus, StudyFormType.DynamicLab);
            ICollection<VisitModel> visits = _appointmentService.GetVisits(StudyStatus.ActiveStatus);

            var visitCount = visits.Count;

            // The corner header cell makes the header row visitCount + 1 cells wide, which matches
            // a label cell plus one cell per visit in every row.
            html.Append(@"
                <div class='matrixViewDiv'>
				<table class='matrixViewTable'>
					<tr valign='top'><th style='align:left; width:75px;'>Visits<br/><hr style='width:75px; align:left;'/>Forms/Labs</th>");

            foreach (VisitModel visit in visits)
            {
                html.AppendFormat("<th>{0}</th>", WebUtility.HtmlEncode(visit.Name));
            }

            html.Append("</tr>");
            // A section label row: one label cell, then a blank cell spanning all visit columns,
            // so three visits give colspan='3'.
            html.AppendFormat(@"<tr valign='top'><td>Forms:</td><td colspan='{0}'>{1}</td></tr>", visitCount, "&nbsp;");

            foreach (StudyFormModel form in dynamicForms)
            {
                // One service call per form returns the visits the form is mapped to; a form with
                // none gets a row of blank cells.
                ICollection<VisitModel> formVisitModels = _appointmentService.GetVisitsForForm(form.FormId);
                html.AppendFormat("<tr valign='top'><th nowrap='nowrap'>{0}</th>", WebUtility.HtmlEncode(form.Name));

                if (formVisitModels.Count > 0)
                {
                    foreach (VisitModel v in visits)
                    {
                        // Matching is by VisitId only, so for visits 1, 2 and 3 and a form mapped
                        // to visit 2, the row reads blank, X, blank.
                        VisitModel formVisitModel = formVisitModels.ToList().Find(n => n.VisitId == v.VisitId);

                        if (formVisitModel != null)
                        {
                            html.AppendFormat("<td>{0}</td>", "<b>X</b>");
                        }
                        else
                        {
                            html.AppendFormat("<td >{0}</td>", "&nbsp;");
                        }
                    }
                }
                else
                {
                    foreach (VisitModel v in visits)
                    {
                        html.AppendFormat("<td>{0}</td>", "&nbsp;");
                    }
                }

                html.Append("</tr>");
            }

            html.AppendFormat(@"<tr valign='top'><td>Labs:</td><td colspan='{0}'>{1}</td></tr>", visitCount, "&nbsp;");

            // Labs repeat the forms layout under their own section label row.
            foreach (StudyFormModel dynLab in dynamicLabs)
            {
                ICollection<VisitModel> labVisitModels = _appointmentService.GetVisitsForForm(dynLab.FormId);

                html.AppendFormat("<tr valign='top'><th>{0}</th>", WebUtility.HtmlEncode(dynLab.Name));

                if (labVisitModels.Count > 0)
                {
                    foreach (VisitModel v in visits)
                    {
                        VisitModel labVisitModel = labVisitModels.ToList().Find(lv => lv.VisitId == v.VisitId);

                        if (labVisitModel != null)
                        {
                            html.AppendFormat("<td>{0}</td>", "<b>X</b>");
                        }
                        else
                        {
                            html.AppendFormat("<td >{0}</td>", "&nbsp;");
                        }
                    }
                }
                else
                {
                    foreach (VisitModel v in visits)
                    {
                        html.AppendFormat("<td >{0}</td>", "&nbsp;");
                    }
                }

                html.Append("</tr>");
            }

            html.Append("</table></div>");

            return html.ToString();
        }

        #endregion
    }
}
