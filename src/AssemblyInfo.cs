using System.Reflection;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

// Information about this assembly is defined by the following attributes.
// Change them to the values specific to your project.

[assembly: AssemblyTitle("EvteVikMobile.Android")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("Coldchain.Android")]
[assembly: AssemblyCopyright("Copyright Â©  2019")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// The assembly version has the format "{Major}.{Minor}.{Build}.{Revision}".
// The form "{Major}.{Minor}.*" will automatically update the build and revision,
// and "{Major}.{Minor}.{Build}.*" will update just the revision.

[assembly: AssemblyVersion("1.0.0.0")]

[assembly: ExportRenderer(typeof(TabbedPage), typeof(TransTabbedPageRenderer))]
[assembly: ExportRenderer(typeof(Label), typeof(CustomFieldRenderer))]
[assembly: ExportRenderer(typeof(FntStyleLabelListViewCell), typeof(FsLabelListViewCellRenderer))]
[assembly: ExportRenderer(typeof(AccelerationView), typeof(AccelerationViewRenderer))]
[assembly: ExportRenderer(typeof(HbRangeSlider), typeof(HBRangeSliderRenderer))]
