/*
 * Adds constructor-injection registration on top of Splat: each Register method stores a factory
 * that, when invoked, builds the concrete type by reflection, resolving every constructor
 * parameter from the given resolver. Singleton variants use RegisterLazySingleton, so the object
 * is built on first request and then reused; scoped variants use Register, so each resolve runs
 * the factory again. Dependencies are looked up only at build time, so they must all be registered
 * before the first resolve, in any order.
 */
using System;
using System.Linq;
using System.Reflection;
using Splat;

namespace Evrelin.Scale.Avalonia.Extensions
{
	public static class SplatExtensions
	{
		public static void RegisterSingleton<TService>(this IMutableDependencyResolver services, IReadonlyDependencyResolver resolver)
			where TService : class
		{
			services.RegisterLazySingleton(() => BuildRecursive<TService>(resolver));
		}

		public static void RegisterSingleton<TInterface, TService>(this IMutableDependencyResolver services, IReadonlyDependencyResolver resolver)
			where TInterface : class
			where TService : class, TInterface
		{
			services.RegisterLazySingleton<TInterface>(() => BuildRecursive<TService>(resolver));
		}

		/// <summary>
		/// The caller's factory gets the resolver passed here instead of building the type by
		/// reflection.
		/// </summary>
		public static void RegisterSingleton<TService>(this IMutableDependencyResolver services, IReadonlyDependencyResolver resolver, Func<IReadonlyDependencyResolver, TService> valueFactory)
			where TService : class
		{
			services.RegisterLazySingleton(() => valueFactory(resolver));
		}

		public static void RegisterScoped<TService>(this IMutableDependencyResolver services, IReadonlyDependencyResolver resolver)
			where TService : class
		{
			services.Register(() => BuildRecursive<TService>(resolver));
		}

		public static void RegisterScoped<TInterface, TService>(this IMutableDependencyResolver services, IReadonlyDependencyResolver resolver)
			where TInterface : class
			where TService : class, TInterface
		{
			services.Register<TInterface>(() => BuildRecursive<TService>(resolver));
		}

		public static void RegisterScoped<TService>(this IMutableDependencyResolver services, IReadonlyDependencyResolver resolver, Func<IReadonlyDependencyResolver, TService> valueFactory)
			where TService : class
		{
			services.Register(() => valueFactory(resolver));
		}

		/// <summary>
		/// Unlike GetService, a null result throws InvalidOperationException naming the type.
		/// </summary>
		public static TService GetRequiredService<TService>(this IReadonlyDependencyResolver resolver)
			where TService : class
		{
			return ReturnOrThrow(resolver.GetService<TService>(), typeof(TService));
		}

		public static object GetRequiredService(this IReadonlyDependencyResolver resolver, Type type)
		{
			return ReturnOrThrow(resolver.GetService(type), type);
		}

		/// <summary>
		/// Needs a non-abstract type with exactly one public constructor; none makes Single throw,
		/// and each parameter type must resolve or GetRequiredService throws, which may in turn
		/// build that dependency through its own registered factory.
		/// </summary>
		private static TService BuildRecursive<TService>(this IReadonlyDependencyResolver resolver)
		{
			var constructors = typeof(TService).GetConstructors();

			if (typeof(TService).IsAbstract)
			{
				throw new InvalidOperationException($"Type {typeof(TService)} is abstract!");
			}

			if (constructors.Length > 1)
			{
				throw new InvalidOperationException($"Found too many constructors on type {typeof(TService)}!");
			}

			var constructor = constructors.Single();

			var parameters = constructor.GetParameters()
				.Select(parameter => resolver.GetRequiredService(parameter.ParameterType))
				.ToArray();

			// Arguments are passed in declaration order, matching GetParameters.
			var result = constructor.Invoke(parameters);

			if (result is null)
			{
				throw new InvalidOperationException($"Failed to build object of type {typeof(TService)}!");
			}

			return (TService)result;
		}

		private static TService ReturnOrThrow<TService>(TService service, Type type)
		{
			if (service is null)
			{
				throw new InvalidOperationException($"Failed to resolve object of type {type}!");
			}

			return service;
		}
	}
}
