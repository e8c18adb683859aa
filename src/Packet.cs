using System;
using System.Threading.Tasks;

// Decrypts what the inner handler returns (AesEncryptor.Encrypt is the publishing side).
public sealed class Packet<TKey> : AbstractRequestHandler<ArraySegment<byte>, TKey> {
    private readonly AesEncryptor encryptor = new AesEncryptor();
    private readonly AbstractRequestHandler<ArraySegment<byte>, TKey> inner;

    public Packet(string passcode, AbstractRequestHandler<ArraySegment<byte>, TKey> inner) {
        encryptor.SetPasscode(passcode);
        this.inner = inner;
    }

    public override async Task<SharedResource<ArraySegment<byte>>> HandleAsync(TKey key, CacheApi.ReadMode mode) {
        SharedResource<ArraySegment<byte>> result = await inner.HandleAsync(key, mode).ToAwaitable();
        // Derivation and XOR run under one lock, so concurrent requests sharing this encryptor
        // cannot interleave between the two calls.
        lock (encryptor) {
            encryptor.DeriveBlockKey(result.Resource.Count);
            // The inner buffer is rewritten in place, and the same result object is returned.
            encryptor.XorInPlace(result.Resource);
        }
        return result;
    }

    public override Task ProcessAsync(SharedResource<ArraySegment<byte>> result, TKey key) => TaskExtensions.CompletedTrue;
}
