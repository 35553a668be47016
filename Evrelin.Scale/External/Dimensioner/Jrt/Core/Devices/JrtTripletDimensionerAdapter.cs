/*
 * Binds the shared triplet dimensioner adapter to a given manager and calibration offset, passing
 * a zero-centimetre distance as the base's second argument.
 */
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Core.Factories;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Devices;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Devices;

public sealed class JrtTripletDimensionerAdapter(ITripletDimensionerManager tripletDimensionerManager, Dimensions calibrationOffset)
    : TripletDimensionerAdapterBase(tripletDimensionerManager, DistanceFactory.Centimeters(0), calibrationOffset);
