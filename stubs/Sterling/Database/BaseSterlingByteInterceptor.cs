// Stand-in for the Sterling object database: the byte interceptor base. Every record's bytes pass
// through the registered interceptors: Save in registration order, Load in reverse order.
namespace Wintellect.Sterling.Database
{
    public abstract class BaseSterlingByteInterceptor
    {
        public virtual byte[] Save(byte[] sourceStream)
        {
            return sourceStream;
        }

        public virtual byte[] Load(byte[] sourceStream)
        {
            return sourceStream;
        }
    }
}
