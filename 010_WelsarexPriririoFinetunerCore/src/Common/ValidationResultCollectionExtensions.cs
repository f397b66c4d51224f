/*
 * Extension methods that judge and report a sequence of ValidationResult objects by severity.
 * ExtendedValidationResult items are judged by their own severity, and plain ValidationResult
 * items are handled separately. HasErrorsOrWarnings reuses IsValid at Warning level. The two
 * message methods filter the same way and yield their text lazily; they differ only in whether the
 * first member name is prefixed.
 */
namespace Welsarex.Priririo.Finetuner.Core.Common
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;

    public static class ValidationResultCollectionExtensions
    {
        /// <summary>
        ///     Determines whether the specified validation results are valid
        ///     @remarks Only supports <see cref="ExtendedValidationResult" />
        /// </summary>
        /// <param name="validationResults">The validation results</param>
        /// <param name="severity">The severity</param>
        /// <returns>
        ///     <c>true</c> if the specified validation results is valid; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValid(
                                   this IEnumerable<ValidationResult> validationResults,
                                   SeverityLevel severity = SeverityLevel.Error)
        {
            // An empty sequence has nothing to fail, so it counts as valid.
            foreach (var validationResult in validationResults)
            {
                var extendedValidationResult = validationResult as ExtendedValidationResult;
                if (extendedValidationResult == null)
                {
                    // A plain ValidationResult has no severity, so it makes the whole sequence
                    // invalid at any level.
                    return false;
                }

                if (!extendedValidationResult.IsValid(severity))
                {
                    return false;
                }
            }

            return true;
        }

        public static bool HasErrorsOrWarnings(this IEnumerable<ValidationResult> validationResults)
        {
            // Checking at Warning level means that a plain result or an item failing the warning
            // check gives true, and an empty sequence gives false.
            return !validationResults.IsValid(SeverityLevel.Warning);
        }

        public static IEnumerable<string> GetMessages(
            this IEnumerable<ValidationResult> validationResults,
            SeverityLevel severity = SeverityLevel.Error)
        {
            foreach (var validationResult in validationResults)
            {
                var extendedValidationResult = validationResult as ExtendedValidationResult;
                if (extendedValidationResult == null)
                {
                    // Plain results have no severity to compare, so their messages are returned
                    // whatever level is asked for.
                    yield return validationResult.ErrorMessage;
                    continue;
                }

                // Items whose Severity ranks below the requested level are skipped, so the default
                // keeps Error and above.
                if (extendedValidationResult.Severity < severity)
                {
                    continue;
                }

                yield return extendedValidationResult.ErrorMessage;
            }
        }

        public static IEnumerable<string> GetMessagesWithMemberNames(
            this IEnumerable<ValidationResult> validationResults,
            SeverityLevel severity = SeverityLevel.Error)
        {
            foreach (var validationResult in validationResults)
            {
                var extendedValidationResult = validationResult as ExtendedValidationResult;
                if (extendedValidationResult == null)
                {
                    // MemberNames must hold at least one name, because First() throws on an empty
                    // list. A member Name with message Required gives "Name: Required".
                    yield return $"{validationResult.MemberNames.First()}: {validationResult.ErrorMessage}";
                    continue;
                }

                if (extendedValidationResult.Severity < severity)
                {
                    continue;
                }

                yield return $"{extendedValidationResult.MemberNames.First()}: {extendedValidationResult.ErrorMessage}";
            }
        }
    }
}
