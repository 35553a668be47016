/*
 * Part of the main window view model that gathers readings and logs them. UpdateMeasurements reads
 * the scale, dimensioner and package detector. It derives the package dimensions and dimensional
 * weight, feeds inactivity tracking and pushes the results to the view. It also stores a
 * measurementsState snapshot, which the async UpdateMeasurements loop sends over SignalR on each
 * timer tick. SaveLogReadingAsync formats the current weight and dimensions, resolves an auth
 * token, the order package and the product, and saves the device state with merged metadata. A
 * repeating timer separately rechecks the app integration credentials.
 */
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Reactive;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ReactiveUI;
using EvnoLia.Net.Http.Models;
using EvnoLia.Results;
using Sentry;
using Melterex.Rest.ResponseModels;
using Evrelin.Scale.Api.Client.SignalR.Contracts;
using Evrelin.Scale.Api.Client.SignalR.Requests;
using Evrelin.Scale.Avalonia;
using Evrelin.Scale.Avalonia.Contracts;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Avalonia.Factories;
using Evrelin.Scale.Avalonia.Models;
using Evrelin.Scale.Avalonia.Records;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Factories;
using Evrelin.Scale.Linux;
using Evrelin.Scale.Mock.Devices;
using Evrelin.Scale.Options;
using Evrelin.Scale.Options.Extensions;
using Evrelin.Scale.RaspberryPi.Devices;
using Evrelin.Scale.Rest.ResponseModels;
using Evrelin.Scale.Services;
using Evrelin.Scale.Services.Providers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Device.Gpio;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reactive.Concurrency;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Evrelin.Scale.Avalonia.ViewModels;

public partial class MainWindowViewModel : ViewModelBase, IActivatableViewModel, IPreferencesView, IAccountView, INetworkView, ICalibrationView, IOrderPackagesView, IProductsView, INotActivatedView
{
	private void RevertSelectedFilterProduct()
	{
		InputBoxColumn = 0;
		InputBoxMaxWidth = InputBoxLongWidth;
		SecondaryLogReadingsButtonEnabled = false;
	}

	/// <summary>
	/// An exception whose message is exactly "Unauthorized" gets a fixed integration hint. Any
	/// other exception shows its message, a blank line, then its stack trace.
	/// </summary>
	private string ResolvePromptMessage(Exception ex)
		=> ex.Message switch
		{
			"Unauthorized" => "Wrong or misconfigured EvnoLia App Integration. Please contact your Administrator.",
			_ => ex.Message + Environment.NewLine + Environment.NewLine + ex.StackTrace
		};

	private void LogReadingInputsOnActivated(object sender, EventArgs e)
	{
		// Reapplies the filter held in presentationOptions each time the inputs are activated.
		HandleSelectedFilterValue(presentationOptions.SelectedFilter);
	}

	private void ConfigureAppIntegrationConnectionStatusTimer()
	{
		// AutoReset keeps Elapsed firing on every interval. The handler needs no error handling of
		// its own because the check catches every exception.
		appIntegrationConnectionStatusTimer.AutoReset = true;
		appIntegrationConnectionStatusTimer.Enabled = true;
		appIntegrationConnectionStatusTimer.Elapsed +=
			async (s, e) => await CheckAppIntegrationConnectionStatusAsync();
	}

	/// <summary>
	/// Checks the connection status of the app integration.
	/// </summary>
	private async Task CheckAppIntegrationConnectionStatusAsync()
	{
		// Without an API key no check runs, and the previous status is left as it was.
		if (appIntegrationApiKey is null)
		{
			return;
		}

		try
		{
			Result<AuthToken> authTokenResult = await ResolveAuthTokenAsync();
			// A failed token lookup throws here, so the catch block marks the status false and
			// logs the message.
			authTokenResult.ThrowIfUnsuccessful();

			Result result = await scale4DApiClient.TestSellerCloudAppIntegrationConfiguredCredentials(apiOptions.MeasurementsUrl, authTokenResult.Data);
			AppIntegrationConnectionStatus = result.IsSuccessful;
		}
		catch (Exception ex)
		{
			AppIntegrationConnectionStatus = false;
			LogError(ex.Message);
		}
	}

	private void UpdateMeasurements()
	{
		// Tare is reported only for devices that support taring; otherwise it is null.
		Weight? tare = scale is ITareable { DeviceSupportsTaring: true } tareable ? tareable.Tare : null;
		// Background sensors return their cached last reading instead of a blocking read. A null
		// scale yields a null weight.
		Weight? weight = scale is IBackgroundWeightSensor backgroundWeightSensor ? backgroundWeightSensor?.UseLastReading() : scale?.ReadWeight();

		Dimensions? containerDimensions = containerOptions.ToRecordOrDefault();

		Dimensions? floorPlaneDimensions = containerDimensions?.Normalize();

		Dimensions? currentDimensions = dimensioner?.UseLastReading();

		// Package dimensions are the normalized container dimensions minus the dimensioner's
		// latest reading. They are null when either value is missing.
		Dimensions? packageDimensions = floorPlaneDimensions is not null && currentDimensions is not null ? floorPlaneDimensions - currentDimensions : null;

		DimensionalFactorValue dimensionalFactorValue = dimensionalFactor.Source;

		// Dimensional weight is null whenever the package dimensions are null.
		DimensionalWeight? dimensionalWeight = packageDimensions?.Normalize().ToDimensionalWeight(dimensionalFactorValue);

		bool? packageDetected = packageDetector?.UseLastReading();

		(string inactivityStatus, bool hasTimeExpired) = inactivityStatusProvider?.IsInactive(DateTime.UtcNow, timerOptions.InactivityInterval) ?? (string.Empty, false);

		InactivityStatus = inactivityStatus;
				
		// The Inactive check keeps the prompt from being raised again on every update once
		// inactivity has begun. Tracking is stopped before the prompt is shown.
		if (hasTimeExpired && Inactive is false)
		{
			TryExecuteTopLevelOperation(StopInactivityTracking);

			TryExecuteTopLevelOperation(ShowInactivityPromptAsync);
		}
		
		// Readings reach the inactivity provider only when both weight and package dimensions
		// exist.
		if (weight is not null && packageDimensions is not null)
		{
			inactivityStatusProvider?.CollectReading(DateTime.UtcNow, weight, packageDimensions);
		}

		rawWeight = weight;
		rawDimensions = packageDimensions;

		UpdateViewModel(tare, weight, containerDimensions, packageDimensions, dimensionalWeight, packageDetected);

		// This snapshot is what the SignalR loop sends, so the loop always sends the most recent
		// update.
		measurementsState = MeasurementsFactory.Create(weight, packageDimensions, dimensionalWeight, dimensionalFactorValue, packageDetected);

		GenerateSvgCubeData(100, 100);
	}	

	private void ConfigureSettingsWindow(global::Avalonia.ReactiveUI.ReactiveWindow<SettingsWindowViewModel> window, SettingsWindowViewModel viewModel)
	{
		viewModel.Preferences = this;
		viewModel.AccountView = this;

		viewModel.RestartDevices = () => StartDevices();

		// This is true only when a hardware key exists and its weight sensor kind is Uart.
		viewModel.HardwareKeyPennsylvaniaScale = hardwareKey?.WeightSensorKind == WeightSensorKind.Uart;

		if (senderHubClient is not null)
			viewModel.UseSignalR(senderHubClient);
	}


	private void RestartDevices()
	{
		StartDevices();
	}

	private async Task UpdateMeasurements(CancellationToken? localCancellationToken)
	{
		// When the token source is null, the comparison is false, so the loop does not run at all.
		while (measurementsTimerCancellationTokenSource?.IsCancellationRequested is false)
		{
			// Sending is skipped while the hub is still connecting or before the first snapshot
			// exists. A null hub client does not block the call.
			if (senderHubClient?.Connection.State != Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connecting
				&& measurementsState is not null)
			{
				try
				{
					await UpdateSignalR(measurementsState.Weight, measurementsState.Dimensions, measurementsState.DimensionalWeight, measurementsState.DimensionalFactorValue, measurementsState.PackageDetected);
				}
				catch (Exception)
				{
					// ignore and wait for another frame
				}
			}

			// The loop ends when the timer stops producing ticks. A null token source falls back
			// to a default token that never cancels.
			if (!await measurementsTimer.WaitForNextTickAsync(measurementsTimerCancellationTokenSource?.Token ?? default))
			{
				break;
			}
		}
	}

	private async Task RefreshNetworkStateLoopAsync()
	{
		// The do-while refreshes once right away instead of waiting for the first tick. It has no
		// cancellation token, so it runs until the timer stops ticking.
		do
		{
			await RefreshNetworkStateAsync();
		}
		while (await networkStateTimer.WaitForNextTickAsync(default));
	}

	private async Task<Result<DeviceState>> SaveLogReadingAsync(string? order, string? package, string? product, string? rma, string? reference, string feature)
	{
		// With no weight, the device status text is shown. In pounds mode the text is split into
		// whole pounds and ounces, for example "2 lbs 3 oz".
		string weightValue = weight is null
			? scaleStatus.DeviceStatusText()
			: !weightMeasuredInPounds
				? $"{weight.FormattedValue} {weightUnit.FormatValue<WeightUnits>()}"
				: $"{weight.Pounds} lbs {weight.Ounces} oz";

		string? dimensionsValue = dimensions is not null
			? $"{dimensions.Width} x {dimensions.Height} x {dimensions.Length} {dimensionUnit.FormatValue<DimensionUnits>()}"
			: dimensionerStatus.DeviceStatusText();

		Result<AuthToken> authTokenResult = await ResolveAuthTokenAsync();
		// A failed token lookup returns before any order or product lookups.
		if (!authTokenResult.IsSuccessful)
		{
			return ResultFactory.Error<DeviceState>(authTokenResult.ToFullErrorString());
		}

		// Lookups run only for values that were supplied. The resolved package ID replaces the raw
		// package text, and the matched SKU replaces the raw product text.
		OrderPackage? orderPackage = order is not null ? await ResolveSelectedPackageAsync(authTokenResult.Data, order) : null;
		ProductByBarcodeMatch? productMatch = product is not null ? await ResolveSelectedProductAsync(authTokenResult.Data, product) : null;

		// The selected filter must parse as a ProductWeightOrDimensionsType, or the save is
		// rejected before anything is sent.
		if (!Enum.TryParse(SelectedMeasurementFilter, out ProductWeightOrDimensionsType selectedMeasurementFilter))
		{
			return ResultFactory.Error<DeviceState>($"Invalid measurement type value: {SelectedMeasurementFilter}");
		}

		IEnumerable<KeyValuePair<string, string>> measurementsMetadata = GetAdditionalMetadata(order, orderPackage?.ID.ToString() ?? package, productMatch?.Sku ?? product, rma, reference, selectedMeasurementFilter);

		List<string> formattedAdditionalMetadata = measurementsMetadata.Select(pair => $"{pair.Key} {pair.Value}").ToList();

		string formattedAdditionalMetadataText = string.Join(", ", formattedAdditionalMetadata);

		// The log line looks like "Logging reading: 5 kg / 10 x 20 x 30 cm using F with order A,
		// measurementsType B". The "with" part is added only when metadata exists.
		Log(text: $"Logging reading: {weightValue} / {dimensionsValue} using {feature}{(formattedAdditionalMetadata.Any() ? $" with {formattedAdditionalMetadataText}" : string.Empty)}");

		Dictionary<string, string> initialMetadata = new()
		{
			{"weightUnit", weightUnit.ToString()},
			{"dimensionUnit", dimensionUnit.ToString() },
			{"appName", "4DScale" },
			{"appVersion", appVersion },
			{"feature", feature },
			{"syncWithIntegrations", UseAppIntegration.ToString() }
		};

		// ToDictionary throws on duplicate keys. The fixed keys here never overlap the keys
		// GetAdditionalMetadata yields.
		IDictionary<string, string> scaleMetadata = initialMetadata
			.Concat(measurementsMetadata)
			.ToDictionary(pair => pair.Key, pair => pair.Value);

		Result<DeviceState> saveDeviceStateResult = await scale4DApiClient.SaveDeviceStateAsync(apiOptions.MeasurementsUrl, authTokenResult.Data, machineId.Crc, scaleMetadata);

		if (!saveDeviceStateResult.IsSuccessful)
		{
			ReportError(saveDeviceStateResult.Message);

			return ResultFactory.Error<DeviceState>(saveDeviceStateResult.Message);
		}

		// A success response without an Id still counts as a failure and is reported.
		if(saveDeviceStateResult.Data.Id is null)
		{
			ReportError("Failed to save last device state");

			return ResultFactory.Error<DeviceState>("Failed to save last device state");
		}

		return ResultFactory.Success<DeviceState>(saveDeviceStateResult.Data);
	}

	/// <summary>
	/// A lazy iterator that yields a pair only for each non-null value. It always yields
	/// measurementsType, and the order of pairs stays fixed. SaveLogReadingAsync enumerates it
	/// twice, and both passes give the same pairs.
	/// </summary>
	internal static IEnumerable<KeyValuePair<string, string>> GetAdditionalMetadata(string order, string package, string product, string rma, string reference, ProductWeightOrDimensionsType measurementType)
	{
		if (order is not null)
		{
			yield return KeyValuePair.Create("order", order);
		}

		if (package is not null)
		{
			yield return KeyValuePair.Create("package", package);
		}

		if (product is not null)
		{
			yield return KeyValuePair.Create("product", product);
		}

		yield return KeyValuePair.Create("measurementsType", measurementType.ToString());

		if (rma is not null)
		{
			yield return KeyValuePair.Create("rma", rma);
		}

		if (reference is not null)
		{
			yield return KeyValuePair.Create("reference", reference);
		}
	}
}
