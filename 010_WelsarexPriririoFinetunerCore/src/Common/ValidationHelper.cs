/*
 * Runs DataAnnotations validation on a whole model, or on one candidate value for a single
 * property, and returns the failures in a list instead of throwing. An empty result means the
 * model or value is valid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Welsarex.Priririo.Finetuner.Core.Common
{
	public static class ValidationHelper
	{
		public static IEnumerable<ValidationResult> ValidateModel<T>(T model)
		{
			if ((object)model == null)
			{
				throw new ArgumentNullException("model");
			}

			var validationContext = new ValidationContext(model);
			var validationResults = new List<ValidationResult>();

			// Passing true checks every validation attribute, not only Required; the bool result
			// is ignored because the list carries the outcome.
			Validator.TryValidateObject(model, validationContext, validationResults, true);

			return validationResults;
		}

		public static IEnumerable<ValidationResult> ValidateProperty<T>(T model, string propertyName, object propertyValue)
		{
			if ((object)model == null)
			{
				throw new ArgumentNullException("model");
			}

			if (propertyName == null)
			{
				throw new ArgumentNullException("propertyName");
			}

			// MemberName tells TryValidateProperty which property's attributes to apply to
			// propertyValue, and the model is not changed by the check.
			var validationContext = new ValidationContext(model, null)
			{
				MemberName = propertyName
			};
			var validationResults = new List<ValidationResult>();

			Validator.TryValidateProperty(propertyValue, validationContext, validationResults);

			return validationResults;
		}
	}
}
