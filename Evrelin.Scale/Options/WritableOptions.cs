using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evrelin.Scale.Options;

#pragma warning disable format

public class WritableOptions<
    TOptions
    > :
    IWritableOptions<TOptions>
    where TOptions : class, new()
{
    private readonly IFileProvider contentRootFileProvider;
    private readonly IConfigurationRoot configuration;
    private readonly TOptions options;
    private readonly string section;
    private readonly string fileName;
    private readonly Func<TOptions, object>? select;
    private readonly JsonSerializerSettings jsonSettings;

    public WritableOptions(
        IFileProvider fileProvider,
        IConfigurationRoot root,
        TOptions options,
        string section,
        string file,
        Func<TOptions, object>? select = null)
    {
        this.contentRootFileProvider = fileProvider;
        this.configuration = root;
        this.options = options;
        this.section = section;
        this.fileName = file;
        this.select = select;
        this.jsonSettings = new JsonSerializerSettings { Converters = { new Newtonsoft.Json.Converters.StringEnumConverter() } };
    }

    public TOptions Value => options;

    public void Update(Action<TOptions> update)
    {
        var configurationFilePath = ResolveConfigurationFilePath();
        var configuration = ConfigurationExists(configurationFilePath)
            ? ReadConfigurationFromDisk(configurationFilePath)
            : new JObject()
            ;
        
        var options = GetOptionsOrDefault(configuration);
        
        update(options);

        // Without a stored section the options read back are these very options
        if (!ReferenceEquals(options, this.options))
        {
            update(this.options);
        }
        
        if (select is null)
        {
            UpdateConfigurationSection(configuration, options);
        }
        else
        {
            UpdateConfigurationSectionSelection(configuration, select(options));
        }

        PersistConfigurationToDisk(configurationFilePath, configuration);

        this.configuration.Reload();
    }

    private TOptions GetOptionsOrDefault(JObject configuration)
    {
        var storedOptions = configuration.TryGetValue(section, out var value)
            ? JsonConvert.DeserializeObject<TOptions>(value.ToString(), jsonSettings)
            : default
            ;
        
        return storedOptions ?? Value;
    }

    private string ResolveConfigurationFilePath()
    {
        var content = this.contentRootFileProvider.GetFileInfo(this.fileName);

        return content.PhysicalPath is null
            ? throw new NotSupportedException($"Config file {this.fileName} is not directly accessible.")
            : content.PhysicalPath
            ;
    }

    private bool ConfigurationExists(string physicalPath)
    {
        return File.Exists(physicalPath);
    }

    private JObject ReadConfigurationFromDisk(string physicalPath) =>
        JsonConvert.DeserializeObject<JObject>(File.ReadAllText(physicalPath), jsonSettings)
        ?? new JObject()
        ;

    private void PersistConfigurationToDisk(string physicalPath, JObject configuration)
    {
        var modifiedJsonString = JsonConvert.SerializeObject(configuration, Formatting.Indented, jsonSettings);
        
        File.WriteAllText(physicalPath, modifiedJsonString);
    }

    private void UpdateConfigurationSection(JObject configuration, TOptions options)
    {
        var input = JsonConvert.SerializeObject(options, jsonSettings);

        configuration[section] = JObject.Parse(input);
    }

    private void UpdateConfigurationSectionSelection(JObject configuration, object projected)
    {
        var input = JsonConvert.SerializeObject(projected, jsonSettings);

        configuration[section] = JObject.Parse(input);
    }
}

#pragma warning restore format
