// Stand-in for the maker's EvnoLia.Net.Http library (not served): the scheme and token of an Authorization header.
namespace EvnoLia.Net.Http.Models;

public record AuthToken(string Scheme, string Token);
