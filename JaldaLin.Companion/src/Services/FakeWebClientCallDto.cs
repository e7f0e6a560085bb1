/*
 * Defines a memberless class and keeps one shared instance in a static field.
 */
namespace JaldaLin.Companion.Services
{
    internal class FakeWebClientCallDto
    {
        public FakeWebClientCallDto() { }

        /// <summary>
        /// Set during type initialization; not readonly, so any caller can replace it.
        /// </summary>
        public static FakeWebClientCallDto SingleInstance = new FakeWebClientCallDto();
    }
}
