/*
 * Holds one curve's conversion data: four polynomial coefficients, a polynomial order, a list of
 * curve-fit points, and input and output unit strings.
 */
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public interface ICoefficientCurveData
    {
        double Coefficient3 { get; set; }
        double Coefficient2 { get; set; }
        double Coefficient1 { get; set; }
        double Coefficient0 { get; set; }
        int PolynomialOrder { get; set; }
        List<CurveFitPoint> CurveFitPoints { get; set; }
        string InputUnit { get; set; }
        string OutputUnit { get; set; }
    }
}
