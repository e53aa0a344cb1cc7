using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Peldadex.ClinicalStudy.Base.Data.DBModel;

namespace Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm
{
  /// <summary>
  ///   Defines a form
  /// </summary>
  public class StudyFormModel
    : Form
  {
    /// <summary>
    ///   Gets or sets the type of the form.
    /// </summary>
    /// <value>The type of the form.</value>
    [Required]
    [Range(1, 5)]
    [Display(Name = "Form Type")]
    public override int FormType
    {
      // Each override only forwards to the stored Form property, so the validation and display
      // attributes apply to the form without changing the data model.
      get { return base.FormType; }
      set { base.FormType = value; }
    }

    /// <summary>
    ///   Form name
    /// </summary>
    [StringLength(100, MinimumLength = 3)]
    [Required]
    [Display(Name = "Form Name *")]
    public override string Name
    {
      get { return base.Name; }
      set { base.Name = value; }
    }

    /// <summary>
    ///   Form description
    /// </summary>
    [AllowHtml]
    public override string Description
    {
      get { return base.Description; }
      set { base.Description = value; }
    }

    /// <summary>
    ///   Directions
    /// </summary>
    [AllowHtml]
    public override string Directions
    {
      get { return base.Directions; }
      set { base.Directions = value; }
    }

    /// <summary>
    ///   Form title
    /// </summary>
    /// <value>The title.</value>
    [AllowHtml]
    [Required]
    public override string Title
    {
      get { return base.Title; }
      set { base.Title = value; }
    }

    /// <summary>
    ///   Form header
    /// </summary>
    /// <value>The header.</value>
    [AllowHtml]
    [Required]
    public override string Header
    {
      get { return base.Header; }
      set { base.Header = value; }
    }

    /// <summary>
    ///   Form trailer
    /// </summary>
    /// <value>The trailer.</value>
    [Required]
    [AllowHtml]
    public override string Trailer
    {
      get { return base.Trailer; }
      set { base.Trailer = value; }
    }

    /// <summary>
    ///   Whether Subject filled
    /// </summary>
    [Display(Name = "Filled By Subject")]
    public override bool IsFilledBySubject
    {
      get { return base.IsFilledBySubject; }
      set { base.IsFilledBySubject = value; }
    }

    /// <summary>
    ///   Whether the total score is shown
    /// </summary>
    [Display(Name = "Show Total Score")]
    public override bool ShowTotalScore
    {
      get { return base.ShowTotalScore; }
      set { base.ShowTotalScore = value; }
    }

    /// <summary>
    ///   Type of form layout
    /// </summary>
    [Display(Name = "Form Layout")]
    public override int? LayoutType
    {
      get { return base.LayoutType; }
      set { base.LayoutType = value; }
    }

    /// <summary>
    ///   Display sort order to determine the sequence of how 
    ///   the form will be rendered in a list where sortOrder determines display order (1 - 10,000)
    /// </summary>
    [Range(0, 10000)]
    [Display(Name = "Sort Order")]
    public override int SortOrder
    {
      // The range allows 0 as well as 1 to 10,000.
      get { return base.SortOrder; }
      set { base.SortOrder = value; }
    }
  }
}
