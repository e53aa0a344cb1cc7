using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Web.Mvc;
using System.Web.Security;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Validation.UserMembership
{
    /// <summary>
    /// Provides a validation attribute that tests the user password against the password rules defined by a membership provider.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class ValidatePasswordLengthAttribute : ValidationAttribute, IClientValidatable
    {
        private const string DefaultErrorMessage = "'{0}' must be at least {1} characters long.";
        /// <summary>
        /// Read from the membership provider once, when the attribute instance is created. A
        /// provider that cannot be resolved makes creating the attribute fail, not validation.
        /// </summary>
        private readonly int _minCharacters = Membership.Provider.MinRequiredPasswordLength;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidatePasswordLengthAttribute"/> class.
        /// </summary>
        public ValidatePasswordLengthAttribute()
            : base(DefaultErrorMessage)
        {
        }

        #region IClientValidatable Members

        // Returns client validation rules for password length validation

        /// <summary>
        /// When implemented in a class, returns client validation rules for that class.
        /// </summary>
        /// <param name="metadata">Metadata for client validation which is Minimum Password Length</param>
        /// <param name="context">The controller context.</param>
        /// <returns>
        /// The client validation rules for this validator.
        /// </returns>        
        public IEnumerable<ModelClientValidationRule> GetClientValidationRules(ModelMetadata metadata, ControllerContext context)
        {
            // The client rule gets the same minimum as the server check. int.MaxValue stands for
            // no upper limit, so only the minimum is enforced in the browser.
            return new[] { new ModelClientValidationStringLengthRule(FormatErrorMessage(metadata.GetDisplayName()), _minCharacters, int.MaxValue) };
        }

        #endregion

        /// <summary>
        /// Applies formatting to an error message, based on the data field where the error occurred.
        /// </summary>
        /// <param name="name">The name to include in the formatted message.</param>
        /// <returns>
        /// An instance of the formatted error message.
        /// </returns>
        public override string FormatErrorMessage(string name)
        {
            // {0} is the field's display name and {1} is the minimum. For example, "Password" with
            // a minimum of 6 gives "'Password' must be at least 6 characters long."
            return string.Format(CultureInfo.CurrentCulture, ErrorMessageString, name, _minCharacters);
        }

        /// <summary>
        /// Validates user's password length against provider's minimum required length.
        /// </summary>
        /// <param name="value">The value of the data field to validate.</param>
        /// <returns>
        /// true if the value is within password provider's RequiredLength; otherwise, false.
        /// </returns>
        public override bool IsValid(object value)
        {
            var stringValue = value as string;
            // Null or a non-string value always fails, so this attribute also rejects a missing
            // password. Length counts UTF-16 chars; for example, with a minimum of 6, "abcdef"
            // passes and "abcde" fails.
            return stringValue != null && stringValue.Length >= _minCharacters;
        }
    }
}
