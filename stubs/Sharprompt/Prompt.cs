// Stand-in for Sharprompt (not served here): a numbered console menu behind Prompt.Select.
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Sharprompt;

public static class Prompt
{
    public static T Select<T>(string message, IEnumerable<T> items) where T : notnull
    {
        var choices = items.ToArray();

        if (choices.Length == 0)
        {
            throw new ArgumentException("There is nothing to select.", nameof(items));
        }

        while (true)
        {
            Console.WriteLine(message);

            for (var i = 0; i < choices.Length; i++)
            {
                Console.WriteLine($"  [{i + 1}] {TextOf(choices[i])}");
            }

            Console.Write($"Select 1-{choices.Length}: ");

            var answer = Console.ReadLine()
                ?? throw new InvalidOperationException("The input ended before an item was selected.");

            if (int.TryParse(answer.Trim(), out var number) && number >= 1 && number <= choices.Length)
            {
                return choices[number - 1];
            }

            Console.WriteLine($"'{answer}' is not one of the items.");
        }
    }

    private static string TextOf(object item)
    {
        var type = item.GetType();

        if (type.IsEnum && Enum.GetName(type, item) is string name)
        {
            return type.GetField(name)?.GetCustomAttribute<DisplayAttribute>()?.Name ?? name;
        }

        return item.ToString() ?? string.Empty;
    }
}
