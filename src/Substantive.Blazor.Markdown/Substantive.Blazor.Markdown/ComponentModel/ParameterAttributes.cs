namespace Substantive.ComponentModel.Blazor;

/// <summary>Marks a component that takes the inline style parameters of <see cref="IInlineStyleParameters"/>.</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class InlineStyleParametersAttribute : Attribute;

/// <summary>Marks a component that takes the DOM id parameter of <see cref="IDomIdParameters"/>.</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class DomIdParametersAttribute : Attribute;

/// <summary>Marks a component that takes the cancellation parameter of <see cref="ICancellationParameters"/>.</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class CancellationParametersAttribute : Attribute;
