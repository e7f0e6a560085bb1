namespace JaldaLin.Validations.Metadata
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;

  using JaldaLin.Extensions;
  using JaldaLin.Validations.FluentValidations;
  using JaldaLin.Validations.FluentValidations.Internal;
  using JaldaLin.Validations.FluentValidations.Validators;
  using JaldaLin.Validations.Rules;

  /// <inheritdoc />
  /// <summary>
  /// Represented entity modal metadata
  /// </summary>
  /// <typeparam name="TEntity"></typeparam>
  public class EntityMetadata<TEntity> : IEntityMetadata where TEntity : class
  {
    /// <summary>
    /// Pairs a validator type test with a factory that builds the matching client rule.
    /// </summary>
    private class PropertyRuleTypeConverter
    {
      public Func<IPropertyValidator, bool> IsMatch;

      public Func<IPropertyValidator, string, string, ValidationRule> Convert;
    }

    /// <summary>
    /// List of FluentValiation validator types that will be converted to entity validation rules
    /// </summary>
    private static readonly PropertyRuleTypeConverter[] _propertyRuleTypeConverters =
    new[]
      {
        new PropertyRuleTypeConverter
        {
          IsMatch = rule => rule is NotNullValidator,
          Convert = (rule, fieldName, errorMessage) => new RequiredFieldValidationRule(fieldName, errorMessage)
        },
        new PropertyRuleTypeConverter {
          IsMatch = rule => rule is NotEmptyValidator,
          Convert = (rule, fieldName, errorMessage) => new RequiredFieldValidationRule(fieldName, errorMessage)
        },
        new PropertyRuleTypeConverter
        {
          IsMatch = rule => rule is IRegularExpressionValidator,
          Convert = (rule, fieldName, errorMessage) => new RegexFieldValidationRule(
            fieldName,
            ((IRegularExpressionValidator)rule).Expression,
            errorMessage)
        },
        new PropertyRuleTypeConverter
        {
          IsMatch = rule => rule is GreaterThanOrEqualValidator,
          Convert = (rule, fieldName, errorMessage) => new MinimumFieldValidationRule(
            fieldName,
            ((AbstractComparisonValidator)rule).ValueToCompare,
            errorMessage)
        },
        new PropertyRuleTypeConverter
        {
          IsMatch = rule => rule is LessThanOrEqualValidator,
          Convert = (rule, fieldName, errorMessage) => new MaximumFieldValidationRule(
            fieldName,
            ((AbstractComparisonValidator)rule).ValueToCompare,
            errorMessage)
        },
        new PropertyRuleTypeConverter
        {
          IsMatch = rule => rule is RestrictedValueSetValidator,
          Convert = (rule, fieldName, errorMessage) => new RestrictedValueSetFieldValidationRule(
            fieldName,
            ((RestrictedValueSetValidator)rule).ValueDescriptors.Select(descriptor => new ValidationValueDescriptor(descriptor.Value, descriptor.DisplayName)).ToArray(),
            errorMessage)
        }
      };

    /// <summary>
    /// Create new entity metadata with no validation rules
    /// </summary>
    public EntityMetadata()
    {
      this.EntityType = typeof(TEntity);
      this.Metadata = new EntityMetadata();
    }

    /// <summary>
    /// Create entity metadata with validation rules from entity validator
    /// </summary>
    /// <param name="entityValidator"></param>
    public EntityMetadata(IValidator<TEntity> entityValidator) : this()
    {
      // The null check runs after the default constructor, so an empty Metadata already exists if
      // it throws.
      Requires.NotNull(entityValidator, nameof(entityValidator));
      this.SetupMetadata(typeof(TEntity), entityValidator, null);
    }

    /// <summary>
    /// Currently described entity type
    /// </summary>
    public Type EntityType { get; private set; }

    /// <inheritdoc />
    public EntityMetadata Metadata { get; private set; }

    /// <summary>
    /// Describes entity metadata using entity modal type and entity validator
    /// </summary>
    /// <param name="entityType"></param>
    /// <param name="entityValidator"></param>
    /// <param name="currentFieldPath"></param>
    private void SetupMetadata(Type entityType, IValidator entityValidator, string currentFieldPath)
    {
      // An array type handed in directly is registered as one field named after the type, and its
      // members are not walked.
      if (entityType.IsArray)
      {
        this.SetupFieldMetadata(entityValidator, entityType.Name, entityType, currentFieldPath, null);
        return;
      }

      // For collection validators, each key becomes a field of the collection's value type, with
      // the key's runtime type used to format its path segment.
      if (entityValidator is ICollectionValidator)
      {
        foreach (var key in ((ICollectionValidator)entityValidator).Keys)
        {
          this.SetupFieldMetadata(entityValidator, key.ToString(), ((ICollectionValidator)entityValidator).ValueType, currentFieldPath, key.GetType());
        }

        return;
      }

      // A nested object gets an untyped placeholder entry at its own path before its properties
      // are added. The root, with a null or empty path, gets none.
      if (!string.IsNullOrEmpty(currentFieldPath))
      {
        this.Metadata.Fields[currentFieldPath] = new EntityFieldMetadata(
          string.Empty,
          EntityFieldType.Object,
          new ValidationRule[0]);
      }

      foreach (var property in entityType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
      {
        if (property.PropertyType.IsArray)
        {
          this.SetupArrayFieldMetadata(property, entityValidator, currentFieldPath);
        }
        else
        {
          this.SetupFieldMetadata(entityValidator, property.Name, property.PropertyType, currentFieldPath, null);
        }
      }
    }

    /// <summary>
    /// Returns all known validation rules from entity validator by field name
    /// </summary>
    /// <param name="entityValidator"></param>
    /// <param name="fieldName"></param>
    /// <returns></returns>
    private PropertyRule[] GetAllFieldRules(IValidator entityValidator, string fieldName)
    {
      // Validators that are not rule sequences yield no rules, so every field then falls back to
      // defaults.
      var allFieldRules = (entityValidator as IEnumerable<IValidationRule> ?? Enumerable.Empty<IValidationRule>()).OfType<PropertyRule>().Where(propRule => propRule.PropertyName == fieldName).ToArray();
      return allFieldRules;
    }

    /// <summary>
    /// Applies custom validation rules to index and iterates through the collection validator.
    /// </summary>
    /// <param name="allFieldRules"></param>
    /// <param name="fieldName"></param>
    /// <param name="nextFieldPath"></param>
    /// <param name="clientValidationRules"></param>
    private void ApplyIndexValidators(
      IEnumerable<PropertyRule> allFieldRules,
      string fieldName,
      string nextFieldPath,
      IEnumerable<ValidationRule> clientValidationRules)
    {
      foreach (var fieldRule in allFieldRules)
      {
        foreach (var fieldValidator in fieldRule.Validators)
        {
          if (fieldValidator is ChildValidatorAdaptor)
          {
            // Keyed collection validators also yield a rule limiting the field to the known keys.
            // That rule has no error message.
            if (((ChildValidatorAdaptor)fieldValidator).Validator is ICollectionValidator)
            {
              clientValidationRules = clientValidationRules.Concat(
                new[]
                {
                  new RestrictedKeySetFieldValidationRule(
                    fieldName,
                    ((ICollectionValidator)((ChildValidatorAdaptor)fieldValidator).Validator)
                   .Keys
                   .Select(key => new ValidationKeyDescriptor(key))
                   .ToArray(),
                    null)
                });
            }
            this.SetupMetadata(fieldRule.PropertyType, ((ChildValidatorAdaptor)fieldValidator).Validator, nextFieldPath);
          }

          if (fieldValidator is IDictionaryValueValidatorAdapter)
          {
            this.SetupMetadata(fieldRule.PropertyType, ((IDictionaryValueValidatorAdapter)fieldValidator).Validator, nextFieldPath);
          }
        }
      }
    }

    /// <summary>
    /// Returns the restricted key set rules for keyed collection child validators of the field
    /// </summary>
    /// <param name="allFieldRules"></param>
    /// <param name="fieldName"></param>
    /// <returns></returns>
    private static IEnumerable<ValidationRule> GetKeySetRules(IEnumerable<PropertyRule> allFieldRules, string fieldName)
    {
      return allFieldRules
        .SelectMany(fieldRule => fieldRule.Validators)
        .OfType<ChildValidatorAdaptor>()
        .Select(adaptor => adaptor.Validator)
        .OfType<ICollectionValidator>()
        .Select(collectionValidator => (ValidationRule)new RestrictedKeySetFieldValidationRule(
          fieldName,
          collectionValidator.Keys.Select(key => new ValidationKeyDescriptor(key)).ToArray(),
          null))
        .ToArray();
    }

    /// <summary>
    /// Registers metadata for arrays and handles collections item validator when exists
    /// </summary>
    /// <param name="property"></param>
    /// <param name="entityValidator"></param>
    /// <param name="currentFieldPath"></param>
    private void SetupArrayFieldMetadata(PropertyInfo property, IValidator entityValidator, string currentFieldPath)
    {
      var fieldName = property.Name;
      var fieldType = property.PropertyType;

      var allFieldRules = this.GetAllFieldRules(entityValidator, fieldName);
      var fieldDisplayName = GetFieldDisplayName(allFieldRules, fieldName);
      var clientValidationRules = ConvertSimplePropertyValidators(allFieldRules, fieldName, fieldDisplayName).ToArray();
      var fieldDataType = GetFieldType(allFieldRules, fieldType);
      var nextFieldPath = AppendToFieldPath(currentFieldPath, fieldName, null);
      this.Metadata.Fields[nextFieldPath] = new EntityFieldMetadata(
        fieldDisplayName,
        fieldDataType,
        clientValidationRules.Concat(GetKeySetRules(allFieldRules, fieldName)).ToArray());

      // Array items are addressed with the wildcard suffix, so an array property "Items" registers
      // its element fields under paths like "Items[*].Name".
      nextFieldPath += "[*]";
      if (allFieldRules.Any())
      {
        // With rules present, elements are described only through child or dictionary validators
        // attached to those rules.
        this.ApplyIndexValidators(allFieldRules, fieldName, nextFieldPath, clientValidationRules);
      }
      else
      {
        // Without validator rules for the array, its element type is walked with the same
        // validator, so element property names are matched against the parent's rules.
        this.SetupMetadata(fieldType.GetElementType(), entityValidator, nextFieldPath);
      }
    }

    /// <summary>
    /// Registers metadata for scalar fields
    /// </summary>
    /// <param name="entityValidator"></param>
    /// <param name="fieldName"></param>
    /// <param name="propertyType"></param>
    /// <param name="currentFieldPath"></param>
    /// <param name="collectionKeyType"></param>
    private void SetupFieldMetadata(
      IValidator entityValidator,
      string fieldName,
      Type propertyType,
      string currentFieldPath,
      Type collectionKeyType)
    {
      var allFieldRules = this.GetAllFieldRules(entityValidator, fieldName);
      var fieldDisplayName = GetFieldDisplayName(allFieldRules, fieldName);
      var clientValidationRules = ConvertSimplePropertyValidators(allFieldRules, fieldName, fieldDisplayName).ToArray();
      var fieldDataType = GetFieldType(allFieldRules, propertyType);
      var nextFieldPath = AppendToFieldPath(currentFieldPath, fieldName, collectionKeyType);
      // Index validators run before this field is stored, so nested child paths are registered
      // first. The concatenated rules built inside are not returned, so the key set rules are
      // added again when this field is stored.
      this.ApplyIndexValidators(allFieldRules, fieldName, nextFieldPath, clientValidationRules);
      this.Metadata.Fields[nextFieldPath] = new EntityFieldMetadata(
        fieldDisplayName,
        fieldDataType,
        clientValidationRules.Concat(GetKeySetRules(allFieldRules, fieldName)).ToArray());
    }

    /// <summary>
    /// Appened additions to field path using dot or bracket
    /// </summary>
    /// <param name="currentFieldPath"></param>
    /// <param name="fieldName"></param>
    /// <param name="collectionKeyType"></param>
    /// <returns></returns>
    private static string AppendToFieldPath(string currentFieldPath, string fieldName, Type collectionKeyType)
    {
      var path = currentFieldPath ?? string.Empty;
      if (collectionKeyType != null)
      {
        path += "[";

        // String keys are quoted and other keys are not, so key "en" under "Names" gives
        // Names["en"] and key 3 under "Items" gives Items[3].
        if (collectionKeyType == typeof(string))
        {
          path += "\"";
        }

        path += fieldName;

        if (collectionKeyType == typeof(string))
        {
          path += "\"";
        }

        path += "]";
      }
      else
      {
        // At the root the name is used bare; deeper down it is joined with a dot, so "Address"
        // under "Customer" becomes "Customer.Address".
        path += string.IsNullOrEmpty(currentFieldPath) ? fieldName : "." + fieldName;
      }

      return path;
    }

    /// <summary>
    /// Gets data type of the current field. Returns <see cref="EntityFieldType.Generic"/> when no matching criteria was met.
    /// </summary>
    /// <param name="allFieldRules"></param>
    /// <param name="propertyType"></param>
    /// <returns></returns>
    private static EntityFieldType GetFieldType(IEnumerable<PropertyRule> allFieldRules, Type propertyType)
    {
      var typeValidator = allFieldRules.SelectMany(rule => rule.Validators).OfType<TypeValidator>().FirstOrDefault();
      var enforceType = typeValidator?.EnforcedType;

      // An explicit type validator overrides the type inferred from the CLR property type.
      return enforceType ?? propertyType.GetEntityFieldType();
    }

    /// <summary>
    /// Convert FluentValidation into entity validation rules. 
    /// </summary>
    /// <param name="propertyRules"></param>
    /// <param name="fieldName"></param>
    /// <param name="fieldDisplayName"></param>
    /// <returns></returns>
    private static IEnumerable<ValidationRule> ConvertSimplePropertyValidators(
      IEnumerable<PropertyRule> propertyRules,
      string fieldName,
      string fieldDisplayName)
    {
      foreach (var propertyValidator in propertyRules.SelectMany(propRule => propRule.Validators))
      {
        var errorMessage = propertyValidator.ErrorMessageSource?.GetString();
        if (errorMessage != null)
        {
          // Placeholders are filled in here so the client receives finished messages. A null
          // comparison value becomes an empty string.
          errorMessage = errorMessage.Replace("{PropertyName}", fieldDisplayName);
          if (propertyValidator is IComparisonValidator)
          {
            errorMessage = errorMessage.Replace("{ComparisonValue}", ((IComparisonValidator)propertyValidator).ValueToCompare?.ToString() ?? string.Empty);
          }
        }

        // Validators without an error message are skipped entirely, even when a converter would
        // match them.
        if (errorMessage == null)
        {
          continue;
        }
        
        // The first matching converter wins, so an order change matters only where one validator
        // type could match two entries. Validators with no matching converter produce no client
        // rule.
        var matchingConverter = _propertyRuleTypeConverters.FirstOrDefault(c => c.IsMatch(propertyValidator));
        if (matchingConverter != null)
        {
          yield return matchingConverter.Convert(propertyValidator, fieldName, errorMessage);
        }
      }
    }

    /// <summary>
    /// Returns first matching readable field name
    /// </summary>
    /// <param name="propertyRules"></param>
    /// <param name="fieldName"></param>
    /// <returns></returns>
    private static string GetFieldDisplayName(IEnumerable<PropertyRule> propertyRules, string fieldName)
    {
      // The first non-empty display name from any rule wins; otherwise the property name is split
      // into separate words.
      return propertyRules.Select(propRule => propRule.DisplayName).FirstOrDefault(displayName => !string.IsNullOrEmpty(displayName)) ?? fieldName.ToSeparatedWords();
    }
  }
}
