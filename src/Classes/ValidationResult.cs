/*
 * Carries the outcome of a check as a success flag plus a message, created through two factories.
 */
namespace dslrBooth.Core.Classes
{
    public class ValidationResult
    {
        #region Public properties

        public bool IsSuccessful { get; set; }
        public string ErrorMessage { get; set; }

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// A successful result stores an empty message rather than null, so callers can read
        /// ErrorMessage without checking for null.
        /// </summary>
        public static ValidationResult GetSuccessfulValidationResult()
        {
            return new ValidationResult()
            {
                IsSuccessful = true,
                ErrorMessage = string.Empty
            };
        }

        /// <summary>
        /// The message is stored exactly as given, and null or empty values are not rejected.
        /// </summary>
        public static ValidationResult GetFailedValidationResult(string errorMessage)
        {
            return new ValidationResult()
            {
                IsSuccessful = false,
                ErrorMessage = errorMessage
            };
        }

        #endregion Public methods
    }
}
