/*
 * Wraps an array of DocumentSearchDto objects in a single holder.
 */
using JaldaLin.Services.Contracts.Documents;

namespace JaldaLin.Services.Contracts.General
{
    public class QueryStringTestDto
    {
        public DocumentSearchDto[] SearchDtos { get; set; }
    }
}
