/*
 * An empty marker for parameters. Each parameter takes it at most once, and derived classes do not
 * inherit it.
 */
namespace JaldaLin.Validations 
{
    using System;

    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
    internal sealed class ValidatedNotNullAttribute : Attribute
    { }
}
