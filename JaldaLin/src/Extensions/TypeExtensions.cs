using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Reflection;
using JaldaLin.Validations;
using JaldaLin.Validations.Metadata;

namespace JaldaLin.Extensions
{
    /// <summary>
    /// Extension methods related to Type class
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// These types are not primitives, but they are still treated as single values rather than
        /// composite objects.
        /// </summary>
        private static readonly Type[] _extraSimpleTypes = new[]
        {
            typeof(string),
            typeof(decimal),
            typeof(DateTime),
            typeof(DateTimeOffset),
            typeof(TimeSpan),
            typeof(Guid),
        };

        //Interesting discussion regarding SystemTypeCode.DateTimeOffset
        //see https://github.com/aspnet/Mvc/issues/7617
        /// <summary>
        /// Tests if this Type is a system type. This will identify DateTimeOffset as a SystemType
        /// since we treat it as one, even though CLR treats it as a structure
        /// </summary>
        /// <remarks>
        /// http://stackoverflow.com/a/2443938
        /// </remarks>
        public static bool IsSimpleType(this Type type)
        {
            // GetTypeCode is not Object for primitives, enums, string, decimal and DateTime too,
            // so it overlaps the earlier checks. A Nullable<T> counts as simple only when its T
            // does.
            return
                type.IsPrimitive ||
                type.IsEnum ||
                Array.Exists(_extraSimpleTypes, t => t == type) ||
                Convert.GetTypeCode(type) != TypeCode.Object ||
                (type.IsGenericType &&
                 type.GetGenericTypeDefinition() == typeof(Nullable<>) &&
                 IsSimpleType(type.GetGenericArguments()[0]));
        }

        /// <summary>
        /// Gets the Member Info for a particular expression
        /// </summary>
        /// <typeparam name="T">The object type</typeparam>
        /// <typeparam name="TProperty">The property type</typeparam>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public static MemberInfo GetMemberInfo<T, TProperty>(this Expression<Func<T, TProperty>> expression)
        {
            Requires.NotNull(expression, nameof(expression));

            // A value-type property comes wrapped in a Convert node, for example x =>
            // (object)x.Age, so the unary node is taken off first.
            var memberExpression = RemoveUnary(expression.Body);
            return memberExpression.Member;
        }

        /// <summary>
        /// Gets the member information.
        /// </summary>
        /// <param name="expression">The lambda expression.</param>
        /// <returns></returns>
        public static MemberInfo GetMemberInfo(this LambdaExpression expression)
        {
            Requires.NotNull(expression, nameof(expression));

            var memberExpression = RemoveUnary(expression.Body);
            return memberExpression.Member;
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public static string GetDisplayName<T, TProperty>(this Expression<Func<T,TProperty>> expression)
        {
            Requires.NotNull(expression, nameof(expression));

            MemberInfo memberInfo = GetMemberInfo(expression);
            return GetDisplayName(memberInfo);
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <param name="memberInfo">The member information.</param>
        /// <returns></returns>
        public static string GetDisplayName(this MemberInfo memberInfo)
        {
            // The order is DisplayAttribute, then DisplayNameAttribute, then the member name split
            // into words, so "FirstName" gives "First Name".
            return
                memberInfo.GetCustomAttribute<DisplayAttribute>(inherit: true)?.GetName()
                ?? memberInfo.GetCustomAttribute<DisplayNameAttribute>(inherit: true)?.DisplayName
                ?? memberInfo.Name.ToSeparatedWords();
        }

        /// <summary>
        /// Gets the type of the entity field.
        /// </summary>
        /// <param name="fieldType">Type of the field.</param>
        /// <returns></returns>
        public static EntityFieldType GetCollectionEntityFieldType(this Type fieldType)
        {
            // Only arrays, pointers and by-ref types have an element type; generic collections
            // such as List<T> return None.
            if (fieldType == null || !fieldType.HasElementType)
            {
                return EntityFieldType.None;
            }

            var elementType = fieldType.GetElementType();
            return elementType.GetEntityFieldType();
        }

        /// <summary>
        /// Gets the type of the entity field.
        /// </summary>
        /// <param name="fieldType">Type of the field.</param>
        /// <returns></returns>
        public static EntityFieldType GetEntityFieldType(this Type fieldType)
        {
            if (fieldType == null)
            {
                return EntityFieldType.None;
            }

            // Arrays are Collection and are not looked into further; GetCollectionEntityFieldType
            // is what reads the element type.
            if (fieldType.HasElementType)
            {
                return EntityFieldType.Collection;
            }

            // Nullable<T> is unwrapped so that int? and int get the same answer.
            var underlyingNullableType = Nullable.GetUnderlyingType(fieldType);
            if (underlyingNullableType != null)
            {
                return underlyingNullableType.GetEntityFieldType();
            }

            if (fieldType == typeof(string))
            {
                return EntityFieldType.Text;
            }

            if (fieldType == typeof(bool))
            {
                return EntityFieldType.Boolean;
            }

            if (fieldType == typeof(DateTime) || fieldType == typeof(DateTimeOffset))
            {
                return EntityFieldType.DateTime;
            }

            // Any type not handled above ends here, whatever its kind, so callers must expect
            // NotSupportedException.
            throw new NotSupportedException($"DateOnly CLR type is not supported on the current platform runtime.");
        }

        /// <summary>
        /// Unwraps the <see cref="UnaryExpression"/> recursively.
        /// </summary>
        /// <param name="toUnwrap"></param>
        /// <returns></returns>
        private static MemberExpression RemoveUnary(Expression toUnwrap)
        {
            Requires.NotNull(toUnwrap, nameof(toUnwrap));

            // Only one unary level is taken off, and a body that is not a member access throws
            // InvalidCastException.
            return toUnwrap is UnaryExpression unary
                ? (MemberExpression)unary.Operand
                : (MemberExpression)toUnwrap;
        }
        

        
        /// <summary>
        /// Gets the first instance of an interface on this object that is a 
        /// constructed version of the generic type definition provided.
        /// Returns null if no such interface is implemented.
        /// 
        /// For example, pass in List(Of INotify), you implement a ListOfINotifyCustom.class which details your custom list. You can
        /// pass in the ListOfINotifyCustom (as well as anything which implements List(Of INotify), but not a list of anything else), and 
        /// you can then inspect the constructed generic type's arguments.
        /// </summary>
        /// <param name="targetType">The interface type we are inspecting</param>
        /// <param name="genericTypeDefinition">The generic type definition, List(Of T) for example</param>
        /// <returns></returns>
        public static IEnumerable<System.Type> GetGenericTypeArgumentsFromGenericTypeDefinition(this Type targetType, Type genericTypeDefinition)
        {
            // A null target gives an empty result, but a null definition throws.
            Requires.NotNull(genericTypeDefinition, nameof(genericTypeDefinition));
            if (targetType == null)
            {
                return Array.Empty<Type>();
            }

            // A breadth-first search over the interfaces and base classes, so the nearest match is
            // found first.
            var typesToCheck = new Queue<Type>();
            typesToCheck.Enqueue(targetType);
            while (typesToCheck.Count > 0)
            {
                var currentType = typesToCheck.Dequeue();

                // check
                if (currentType.GetTypeInfo().IsGenericType && currentType.GetGenericTypeDefinition() == genericTypeDefinition)
                {
                    // found it
                    return currentType.GetGenericArguments();
                }

                // else, keep looking through our children
                currentType.GetInterfaces()
                    .ForEach(interfaceType => typesToCheck.Enqueue(interfaceType));

                var baseType = currentType.GetTypeInfo().BaseType;
                // Object is never queued because it cannot match a generic definition.
                if (baseType != null && baseType != typeof(object))
                {
                    typesToCheck.Enqueue(baseType);
                }
            }

            // couldn't find it :(
            return Array.Empty<Type>();
        }

    }
}
