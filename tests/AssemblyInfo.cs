// Mono's WinForms and the shared host environment are driven from one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
