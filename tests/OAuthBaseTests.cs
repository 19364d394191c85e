/*
 * Checks GenerateSignature on three requests (the OAuth photos example, a pre-encoded Smugmug
 * album URL and a request without token) and UrlEncode's escaping.
 */
using System;
using OAuth;
using Xunit;

public class OAuthBaseTests
{
    [Fact]
    public void SignsTheOAuthSpecificationsPhotosExample()
    {
        OAuthBase oauth = new OAuthBase();
        oauth.includeVersion = true;
        string normalizedUrl, normalizedParameters;

        string signature = oauth.GenerateSignature(new Uri("http://photos.example.net/photos?file=vacation.jpg&size=original"),
            "dpf43f3p2l4k3l03", "kd94hf93k423kf44", "nnpp935s01sl7vtp", "pfkkdhi9sl3r4s00", "GET", "1191242096", "kllo9940pd9333jh",
            OAuthBase.SignatureTypes.HMACSHA1, out normalizedUrl, out normalizedParameters);

        Assert.Equal("tR3+Ty81lMeYAr/Fid0kMTYa/WM=", signature);
        Assert.Equal("http://photos.example.net/photos", normalizedUrl);
        // Query and oauth_ parameters merge into one ordinal sort by name: "file" before "oauth_…"
        // before "size".
        Assert.Equal("file=vacation.jpg&oauth_consumer_key=dpf43f3p2l4k3l03&oauth_nonce=kllo9940pd9333jh&oauth_signature_method=HMAC-SHA1&oauth_timestamp=1191242096&oauth_token=nnpp935s01sl7vtp&oauth_version=1.0&size=original", normalizedParameters);
    }

    [Fact]
    public void KeepsAPreEncodedAlbumTitleEncodedOnceAndSignsIt()
    {
        // The URL that createSmugmugAlbum builds for the album "My Trip/2".
        OAuthBase oauth = new OAuthBase();
        oauth.includeVersion = true;
        string normalizedUrl, normalizedParameters;

        // The title is already percent-encoded; GenerateSignature decodes, then encodes once, so
        // %20 and %2F stay as they are instead of becoming %2520 and %252F.
        string signature = oauth.GenerateSignature(new Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.albums.create&Public=False&Protected=True&Searchable=False&Title=My%20Trip%2F2"),
            "key", "secret", "token", "tokensecret", "GET", "1700000000", "nonce",
            OAuthBase.SignatureTypes.HMACSHA1, out normalizedUrl, out normalizedParameters);

        // The query is dropped, the trailing slash kept and the default port 443 left out.
        Assert.Equal("https://secure.smugmug.com/services/api/rest/1.3.0/", normalizedUrl);
        // Ordinal order puts the upper-case names Protected, Public, Searchable and Title before
        // "method" and the oauth_ names.
        Assert.Equal("Protected=True&Public=False&Searchable=False&Title=My%20Trip%2F2&method=smugmug.albums.create&oauth_consumer_key=key&oauth_nonce=nonce&oauth_signature_method=HMAC-SHA1&oauth_timestamp=1700000000&oauth_token=token&oauth_version=1.0", normalizedParameters);
        Assert.Equal("f2YzSGmFwOWFlTui4irZgSoalLs=", signature);
    }

    [Fact]
    public void LeavesOutTheTokenAndVersionWhenTheRequestHasNone()
    {
        // The request token step signs with an empty token.
        OAuthBase oauth = new OAuthBase();
        string normalizedUrl, normalizedParameters;

        oauth.GenerateSignature(new Uri("https://api.smugmug.com/services/oauth/getRequestToken.mg"), "key", "secret", "", "", "GET", "1700000000", "nonce",
            OAuthBase.SignatureTypes.HMACSHA1, out normalizedUrl, out normalizedParameters);

        // An empty token leaves out oauth_token, and includeVersion is false by default, so no
        // oauth_version either.
        Assert.Equal("oauth_consumer_key=key&oauth_nonce=nonce&oauth_signature_method=HMAC-SHA1&oauth_timestamp=1700000000", normalizedParameters);
    }

    [Fact]
    public void UrlEncodeEscapesAllButUnreservedCharactersInUpperCaseHex()
    {
        // "é" is the two UTF-8 bytes C3 A9, each escaped on its own; a space becomes %20, not '+'.
        Assert.Equal("aZ9-._~%20%2F%2B%3D%26%C3%A9", new OAuthBase().UrlEncode("aZ9-._~ /+=&é"));
    }
}
