// Declares the namespace JaldaLin.Services.Contracts.Users, which DocumentViewDto,
// GroupDocumentSpecificAccessDocumentDto and UserDocumentSpecificAccessDocumentDto import but
// whose types they no longer use. No type is defined here.
namespace JaldaLin.Services.Contracts.Users
{
}
