/*
 * Converts data-layer entities (AppUser, Subject, SubjectAltNumber) to module models and back.
 * Each conversion creates an empty target and has the private To helper fill it through
 * ExtentionBase.To. ToAppUserModel also copies the user's site into a separate SiteModel and takes
 * Email and UserName from the membership records. The list helpers convert each element with the
 * single-item methods.
 */
using System.Collections.Generic;
using System.Linq;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudySite;
using Peldadex.ClinicalStudy.Base.Modules.Models.User;

namespace Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions
{
    public static class UserExtention
    {
        public static AppUser ToAppUser(this AppUserModel appUserModel)
        {
            AppUser appUser = new AppUser();            
            To(appUserModel, ref appUser);
            return appUser;
        }

        public static AppUserModel ToAppUserModel(this AppUser appUser)
        {
            AppUserModel appUserModel = new AppUserModel();            
            To(appUser, ref appUserModel);
            SiteModel siteModel = new SiteModel();
            // The site is copied into its own SiteModel rather than attached directly, so the
            // model's Site is a SiteModel and not the data entity.
            To(appUser.Site, ref siteModel);
            // The copy shares the tracked site's AppUsers list; the model must not join that list.
            siteModel.AppUsers = null;
            appUserModel.Site = siteModel;
            // Any exception while reading membership data is swallowed. For example, if
            // aspnet_Users is null, Email has already been set but UserName keeps whatever the
            // earlier copy gave it.
            try
            {
                if (appUser.aspnet_Membership != null)
                {
                    appUserModel.Email = appUser.aspnet_Membership.Email;
                    appUserModel.UserName = appUser.aspnet_Membership.aspnet_Users.UserName;
                }
            }
            catch
            {
            }
            
            return appUserModel;
        }
        
        public static Subject ToSubject(this SubjectModel subjectModel)
        {
            Subject subject = new Subject();
            To(subjectModel, ref subject);
            return subject;
        }

        /// <summary>
        /// Returns a new List, so adding to or removing from it leaves the input collection
        /// unchanged. An empty input gives an empty list, and a null input throws from Select.
        /// </summary>
        public static ICollection<Subject> ToSubjectList(this ICollection<SubjectModel> subjects)
        {
            return subjects.Select(s => s.ToSubject()).ToList();
        }
        
        public static SubjectModel ToSubjectModel(this Subject subject)
        {
            SubjectModel subjectModel = new SubjectModel();
            To(subject, ref subjectModel);
            return subjectModel;
        }

        public static ICollection<SubjectModel> ToSubjectModelList(this ICollection<Subject> subjects)
        {
            return subjects.Select(s => s.ToSubjectModel()).ToList();
        }
        
        public static SubjectAltNumber ToSubjectAltNumber(this SubjectAltNumberModel altNumberModel)
        {
            SubjectAltNumber altNumber = new SubjectAltNumber();
            To(altNumberModel, ref altNumber);
            return altNumber;
        }

        public static SubjectAltNumberModel ToSubjectAltNumberModel(this SubjectAltNumber altNumber)
        {
            SubjectAltNumberModel altNumberModel = new SubjectAltNumberModel();
            To(altNumber, ref altNumberModel);
            return altNumberModel;
        }

        /// <summary>
        /// The target is created by the caller and passed by ref, and ExtentionBase.To fills it
        /// with values read from the source.
        /// </summary>
        private static void To<TF, T>(TF from, ref T to)
        {
            ExtentionBase.To<TF, T>(from, ref to);
        }
    }
}
