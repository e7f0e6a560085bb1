using JaldaLin.Services.Contracts.Authentication;
using JaldaLin.Services.Contracts.Extensions;
using Xunit;

namespace JaldaLin.Tests
{
    public class ServicesContractsTests
    {
        [Fact]
        public void TfaMethodsCombineAsBitsAndParseFromTheirDisplayNames()
        {
            var methods = TfaMethod.None.Set(TfaMethod.Text).Set(TfaMethod.Email).Set(TfaMethod.Email);
            Assert.Equal(TfaMethod.Text | TfaMethod.Email, methods);
            Assert.True(methods.IsSet(TfaMethod.Email));
            Assert.False(methods.IsSet(TfaMethod.Phone));
            Assert.Equal(TfaMethod.Email, methods.Clear(TfaMethod.Text).Clear(TfaMethod.Phone));
            Assert.Equal(methods | TfaMethod.Phone, methods.Apply(true, TfaMethod.Phone));
            Assert.Equal(TfaMethod.Text, methods.Apply(false, TfaMethod.Email));

            foreach (var method in new[] { TfaMethod.Text, TfaMethod.Email, TfaMethod.Phone, TfaMethod.GoogleAuthenticator })
            {
                Assert.Equal(method, TfaMethodName.GetDisplayName(method).ToTfaMethod());
            }
            Assert.Equal(TfaMethod.GoogleAuthenticator, "GoogleAuthenticator".ToTfaMethod());
            Assert.Equal(TfaMethod.None, "email".ToTfaMethod());
            Assert.Equal(TfaMethod.None, ((string)null).ToTfaMethod());
            Assert.Equal(string.Empty, TfaMethodName.GetDisplayName(TfaMethod.Text | TfaMethod.Email));
        }
    }
}
