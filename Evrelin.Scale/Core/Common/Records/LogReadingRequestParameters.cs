/*
 * Groups five string values into one immutable record with value equality.
 */
namespace Evrelin.Scale.Core.Common.Records;

public record LogReadingRequestParameters(string Order, string Package, string Product, string Rma, string Reference);
