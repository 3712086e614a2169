using System.ComponentModel;

namespace Theatre
{
	/// <summary>
	/// Each member is named after its own value in hex, with a leading underscore because a C#
	/// identifier cannot begin with a digit. When adding an entry, keep the name and the number the
	/// same, so _0x4A61 holds 0x4A61.
	/// </summary>
	public enum ManufacturerNames
	{
		///<summary>
		///Define for ESTA 
		///</summary>
		[Description("ESTA ")]
		_0x0000 = 0x0000,
		///<summary>
		///Define for GEE 
		///</summary>
		[Description("GEE ")]
		_0x0001 = 0x0001,
		///<summary>
		///Define for Creative Lighting And Sound Systems Pty Ltd. 
		///</summary>
		[Description("Creative Lighting And Sound Systems Pty Ltd. ")]
		_0x00A1 = 0x00A1,
		///<summary>
		///Define for Alcorn McBride Inc. 
		///</summary>
		[Description("Alcorn McBride Inc. ")]
		_0x0391 = 0x0391,
		///<summary>
		///Define for Prism Projection 
		///</summary>
		[Description("Prism Projection ")]
		_0x0394 = 0x0394,
		///<summary>
		///Define for Lightforce Lasertechnik 
		///</summary>
		[Description("Lightforce Lasertechnik ")]
		_0x039B = 0x039B,
		///<summary>
		///Define for FLUX ECLAIRAGE 
		///</summary>
		[Description("FLUX ECLAIRAGE ")]
		_0x0424 = 0x0424,
		///<summary>
		///Define for ChamSys Ltd. 
		///</summary>
		[Description("ChamSys Ltd. ")]
		_0x050A = 0x050A,
		///<summary>
		///Define for Lumascape Lighting Industries 
		///</summary>
		[Description("Lumascape Lighting Industries ")]
		_0x056C = 0x056C,
		///<summary>
		///Define for JIAXING XINHUALI LIGHTING & SOUNDING CO., LTD. 
		///</summary>
		[Description("JIAXING XINHUALI LIGHTING & SOUNDING CO., LTD. ")]
		_0x0573 = 0x0573,
		///<summary>
		///Define for D-LED Illumination Technologies Ltd. 
		///</summary>
		[Description("D-LED Illumination Technologies Ltd. ")]
		_0x05D3 = 0x05D3,
		///<summary>
		///Define for Lighting Science Group (formerly LED Effects, Inc.) 
		///</summary>
		[Description("Lighting Science Group (formerly LED Effects, Inc.) ")]
		_0x060B = 0x060B,
		///<summary>
		///Define for Zero 88 
		///</summary>
		[Description("Zero 88 ")]
		_0x0808 = 0x0808,
		///<summary>
		///Define for ACTOR-MATE CO., LTD. 
		///</summary>
		[Description("ACTOR-MATE CO., LTD. ")]
		_0x0916 = 0x0916,
		///<summary>
		///Define for ESTA 
		///</summary>
		[Description("ESTA ")]
		_0x1234 = 0x1234,
		///<summary>
		///Define for Raven Systems Design, Inc. 
		///</summary>
		[Description("Raven Systems Design, Inc. ")]
		_0x1337 = 0x1337,
		///<summary>
		///Define for GUANZHOU KAVON STAGE EQUIPMENT CO., LTD. 
		///</summary>
		[Description("GUANZHOU KAVON STAGE EQUIPMENT CO., LTD. ")]
		_0x1888 = 0x1888,
		///<summary>
		///Define for ALADIN Architekturlicht GmbH 
		///</summary>
		[Description("ALADIN Architekturlicht GmbH ")]
		_0x20A6 = 0x20A6,
		///<summary>
		///Define for Alkalite LED Technology Corp 
		///</summary>
		[Description("Alkalite LED Technology Corp ")]
		_0x20B6 = 0x20B6,
		///<summary>
		///Define for AusChristmasLighting 
		///</summary>
		[Description("AusChristmasLighting ")]
		_0x20BA = 0x20BA,
		///<summary>
		///Define for BEGLEC NV 
		///</summary>
		[Description("BEGLEC NV ")]
		_0x2122 = 0x2122,
		///<summary>
		///Define for Bart van Stiphout Electronics & Software 
		///</summary>
		[Description("Bart van Stiphout Electronics & Software ")]
		_0x2130 = 0x2130,
		///<summary>
		///Define for CHAUVET Lighting 
		///</summary>
		[Description("CHAUVET Lighting ")]
		_0x21A4 = 0x21A4,
		///<summary>
		///Define for Coolon Pty Ltd 
		///</summary>
		[Description("Coolon Pty Ltd ")]
		_0x21B3 = 0x21B3,
		///<summary>
		///Define for CHROMLECH 
		///</summary>
		[Description("CHROMLECH ")]
		_0x21B4 = 0x21B4,
		///<summary>
		///Define for D.E.F. Srl 
		///</summary>
		[Description("D.E.F. Srl ")]
		_0x2222 = 0x2222,
		///<summary>
		///Define for Dream Solutions Ltd. 
		///</summary>
		[Description("Dream Solutions Ltd. ")]
		_0x2239 = 0x2239,
		///<summary>
		///Define for EAS SYSTEMS 
		///</summary>
		[Description("EAS SYSTEMS ")]
		_0x22A0 = 0x22A0,
		///<summary>
		///Define for Engineering Solutions Inc. 
		///</summary>
		[Description("Engineering Solutions Inc. ")]
		_0x22A9 = 0x22A9,
		///<summary>
		///Define for Gekko Technology Ltd. 
		///</summary>
		[Description("Gekko Technology Ltd. ")]
		_0x23B2 = 0x23B2,
		///<summary>
		///Define for IT Ihme 
		///</summary>
		[Description("IT Ihme ")]
		_0x24AA = 0x24AA,
		///<summary>
		///Define for LDDE Vertriebs Gmbh 
		///</summary>
		[Description("LDDE Vertriebs Gmbh ")]
		_0x2622 = 0x2622,
		///<summary>
		///Define for LjusDesign AB 
		///</summary>
		[Description("LjusDesign AB ")]
		_0x2635 = 0x2635,
		///<summary>
		///Define for I-Pix Digital Light Ltd. 
		///</summary>
		[Description("I-Pix Digital Light Ltd. ")]
		_0x263C = 0x263C,
		///<summary>
		///Define for Nixer Ltd. 
		///</summary>
		[Description("Nixer Ltd. ")]
		_0x2734 = 0x2734,
		///<summary>
		///Define for ROAL Electronics SpA 
		///</summary>
		[Description("ROAL Electronics SpA ")]
		_0x2927 = 0x2927,
		///<summary>
		///Define for ALL-DO INTERNATIONAL CO., LTD. 
		///</summary>
		[Description("ALL-DO INTERNATIONAL CO., LTD. ")]
		_0x2999 = 0x2999,
		///<summary>
		///Define for SRS Light Design 
		///</summary>
		[Description("SRS Light Design ")]
		_0x29A9 = 0x29A9,
		///<summary>
		///Define for Showtec (Highlite International B.V.) 
		///</summary>
		[Description("Showtec (Highlite International B.V.) ")]
		_0x29B4 = 0x29B4,
		///<summary>
		///Define for Spotlight s.r.l. 
		///</summary>
		[Description("Spotlight s.r.l. ")]
		_0x29B8 = 0x29B8,
		///<summary>
		///Define for State Automation Pty Ltd. 
		///</summary>
		[Description("State Automation Pty Ltd. ")]
		_0x29BA = 0x29BA,
		///<summary>
		///Define for Urban Visuals & Effects Ltd. 
		///</summary>
		[Description("Urban Visuals & Effects Ltd. ")]
		_0x2AAB = 0x2AAB,
		///<summary>
		///Define for WERPAX bvba 
		///</summary>
		[Description("WERPAX bvba ")]
		_0x2BA2 = 0x2BA2,
		///<summary>
		///Define for XTBA 
		///</summary>
		[Description("XTBA ")]
		_0x2C2A = 0x2C2A,
		///<summary>
		///Define for Macostar International Ltd. 
		///</summary>
		[Description("Macostar International Ltd. ")]
		_0x3388 = 0x3388,
		///<summary>
		///Define for Yifeng Lighting Co., Ltd. 
		///</summary>
		[Description("Yifeng Lighting Co., Ltd. ")]
		_0x3805 = 0x3805,
		///<summary>
		///Define for ACME EFFECTS LTD. 
		///</summary>
		[Description("ACME EFFECTS LTD. ")]
		_0x3806 = 0x3806,
		///<summary>
		///Define for LanBolight Technology Co., LTD. 
		///</summary>
		[Description("LanBolight Technology Co., LTD. ")]
		_0x3868 = 0x3868,
		///<summary>
		///Define for Fly Dragon Lighting Equipment Co.,ltd 
		///</summary>
		[Description("Fly Dragon Lighting Equipment Co.,ltd ")]
		_0x3888 = 0x3888,
		///<summary>
		///Define for Guangzhou Yajiang (Yagang - Silver Star) Photoelectric Equipment Ltd. 
		///</summary>
		[Description("Guangzhou Yajiang (Yagang - Silver Star) Photoelectric Equipment Ltd. ")]
		_0x388A = 0x388A,
		///<summary>
		///Define for SAN JACK ANALOG HOUSE CO., LTD. 
		///</summary>
		[Description("SAN JACK ANALOG HOUSE CO., LTD. ")]
		_0x4051 = 0x4051,
		///<summary>
		///Define for Altman Stage Lighting 
		///</summary>
		[Description("Altman Stage Lighting ")]
		_0x4131 = 0x4131,
		///<summary>
		///Define for AVAB America, Inc. 
		///</summary>
		[Description("AVAB America, Inc. ")]
		_0x4141 = 0x4141,
		///<summary>
		///Define for ADB - TTV Technologies nv 
		///</summary>
		[Description("ADB - TTV Technologies nv ")]
		_0x4144 = 0x4144,
		///<summary>
		///Define for ADE ELETTRONICA srl  
		///</summary>
		[Description("ADE ELETTRONICA srl  ")]
		_0x4145 = 0x4145,
		///<summary>
		///Define for ANIDEA ENGINEERING, INC. 
		///</summary>
		[Description("ANIDEA ENGINEERING, INC. ")]
		_0x4149 = 0x4149,
		///<summary>
		///Define for Artistic Licence (UK) Ltd. 
		///</summary>
		[Description("Artistic Licence (UK) Ltd. ")]
		_0x414C = 0x414C,
		///<summary>
		///Define for Amptown Lichttechnik GmbH 
		///</summary>
		[Description("Amptown Lichttechnik GmbH ")]
		_0x414D = 0x414D,
		///<summary>
		///Define for Anytronics Ltd. 
		///</summary>
		[Description("Anytronics Ltd. ")]
		_0x414E = 0x414E,
		///<summary>
		///Define for Apogee Lighting 
		///</summary>
		[Description("Apogee Lighting ")]
		_0x4150 = 0x4150,
		///<summary>
		///Define for Audio Scene 
		///</summary>
		[Description("Audio Scene ")]
		_0x4153 = 0x4153,
		///<summary>
		///Define for Arnold Tang Productions 
		///</summary>
		[Description("Arnold Tang Productions ")]
		_0x4154 = 0x4154,
		///<summary>
		///Define for Audio Visual Devices P/L 
		///</summary>
		[Description("Audio Visual Devices P/L ")]
		_0x4156 = 0x4156,
		///<summary>
		///Define for Adelto Limited 
		///</summary>
		[Description("Adelto Limited ")]
		_0x4164 = 0x4164,
		///<summary>
		///Define for Alenco BV 
		///</summary>
		[Description("Alenco BV ")]
		_0x416C = 0x416C,
		///<summary>
		///Define for ARNOLD LICHTTECHNIK 
		///</summary>
		[Description("ARNOLD LICHTTECHNIK ")]
		_0x4172 = 0x4172,
		///<summary>
		///Define for AYRTON 
		///</summary>
		[Description("AYRTON ")]
		_0x4179 = 0x4179,
		///<summary>
		///Define for BECKHOFF Automation GmbH 
		///</summary>
		[Description("BECKHOFF Automation GmbH ")]
		_0x4241 = 0x4241,
		///<summary>
		///Define for Bill Coghill Company : Bill Coghill Design 
		///</summary>
		[Description("Bill Coghill Company : Bill Coghill Design ")]
		_0x4243 = 0x4243,
		///<summary>
		///Define for Bytecraft Entertainment Pty Ltd 
		///</summary>
		[Description("Bytecraft Entertainment Pty Ltd ")]
		_0x4245 = 0x4245,
		///<summary>
		///Define for BOTEX 
		///</summary>
		[Description("BOTEX ")]
		_0x424F = 0x424F,
		///<summary>
		///Define for Barco 
		///</summary>
		[Description("Barco ")]
		_0x4253 = 0x4253,
		///<summary>
		///Define for Birket Engineering, Inc. 
		///</summary>
		[Description("Birket Engineering, Inc. ")]
		_0x42A2 = 0x42A2,
		///<summary>
		///Define for CDCA Ltd. 
		///</summary>
		[Description("CDCA Ltd. ")]
		_0x4344 = 0x4344,
		///<summary>
		///Define for CAST Software 
		///</summary>
		[Description("CAST Software ")]
		_0x4347 = 0x4347,
		///<summary>
		///Define for C.I.Tronics Lighting Designers Ltda 
		///</summary>
		[Description("C.I.Tronics Lighting Designers Ltda ")]
		_0x4349 = 0x4349,
		///<summary>
		///Define for Color Kinetics Inc. 
		///</summary>
		[Description("Color Kinetics Inc. ")]
		_0x434B = 0x434B,
		///<summary>
		///Define for Coemar Spa 
		///</summary>
		[Description("Coemar Spa ")]
		_0x434D = 0x434D,
		///<summary>
		///Define for CLAY PAKY S.p.A 
		///</summary>
		[Description("CLAY PAKY S.p.A ")]
		_0x4350 = 0x4350,
		///<summary>
		///Define for Capricorn Software 
		///</summary>
		[Description("Capricorn Software ")]
		_0x4353 = 0x4353,
		///<summary>
		///Define for City Theatrical, Inc. 
		///</summary>
		[Description("City Theatrical, Inc. ")]
		_0x4354 = 0x4354,
		///<summary>
		///Define for Connex GmbH 
		///</summary>
		[Description("Connex GmbH ")]
		_0x4358 = 0x4358,
		///<summary>
		///Define for Cinetix Medien u. Interface GmbH 
		///</summary>
		[Description("Cinetix Medien u. Interface GmbH ")]
		_0x4369 = 0x4369,
		///<summary>
		///Define for CODEM MUSIC S.r.l. 
		///</summary>
		[Description("CODEM MUSIC S.r.l. ")]
		_0x436F = 0x436F,
		///<summary>
		///Define for DIGITAL ART SYSTEM 
		///</summary>
		[Description("DIGITAL ART SYSTEM ")]
		_0x4441 = 0x4441,
		///<summary>
		///Define for ELETTROLAB S.r.l. 
		///</summary>
		[Description("ELETTROLAB S.r.l. ")]
		_0x4442 = 0x4442,
		///<summary>
		///Define for Claudio Dal Cero Engineering 
		///</summary>
		[Description("Claudio Dal Cero Engineering ")]
		_0x4443 = 0x4443,
		///<summary>
		///Define for D.O.M. Datenverarbeitung GmbH 
		///</summary>
		[Description("D.O.M. Datenverarbeitung GmbH ")]
		_0x4444 = 0x4444,
		///<summary>
		///Define for Dezelectric Kft. 
		///</summary>
		[Description("Dezelectric Kft. ")]
		_0x4445 = 0x4445,
		///<summary>
		///Define for Doug Fleenor Design, Inc. 
		///</summary>
		[Description("Doug Fleenor Design, Inc. ")]
		_0x4446 = 0x4446,
		///<summary>
		///Define for Durand Interstellar, Inc. 
		///</summary>
		[Description("Durand Interstellar, Inc. ")]
		_0x4449 = 0x4449,
		///<summary>
		///Define for Dove Lighting Systems, Inc. 
		///</summary>
		[Description("Dove Lighting Systems, Inc. ")]
		_0x444C = 0x444C,
		///<summary>
		///Define for Digimedia Multimedia Lighting Solutions 
		///</summary>
		[Description("Digimedia Multimedia Lighting Solutions ")]
		_0x444D = 0x444D,
		///<summary>
		///Define for DMXPROFI.EU GmbH i.G. 
		///</summary>
		[Description("DMXPROFI.EU GmbH i.G. ")]
		_0x4450 = 0x4450,
		///<summary>
		///Define for Devantech Ltd. 
		///</summary>
		[Description("Devantech Ltd. ")]
		_0x4456 = 0x4456,
		///<summary>
		///Define for DF elettronica s.r.l. 
		///</summary>
		[Description("DF elettronica s.r.l. ")]
		_0x4466 = 0x4466,
		///<summary>
		///Define for Diamante Lighting Srl 
		///</summary>
		[Description("Diamante Lighting Srl ")]
		_0x4469 = 0x4469,
		///<summary>
		///Define for E:cue Control GmbH 
		///</summary>
		[Description("E:cue Control GmbH ")]
		_0x453A = 0x453A,
		///<summary>
		///Define for Engineering Arts 
		///</summary>
		[Description("Engineering Arts ")]
		_0x4541 = 0x4541,
		///<summary>
		///Define for EC Elettronica Srl 
		///</summary>
		[Description("EC Elettronica Srl ")]
		_0x4543 = 0x4543,
		///<summary>
		///Define for Electronics Diversified LLC 
		///</summary>
		[Description("Electronics Diversified LLC ")]
		_0x4544 = 0x4544,
		///<summary>
		///Define for Ingenieurbuero fuer Nachrichtentechnik in der Studio und Veranstaltungstechnik 
		///</summary>
		[Description("Ingenieurbuero fuer Nachrichtentechnik in der Studio und Veranstaltungstechnik ")]
		_0x454C = 0x454C,
		///<summary>
		///Define for ENTTEC Pty Ltd 
		///</summary>
		[Description("ENTTEC Pty Ltd ")]
		_0x454E = 0x454E,
		///<summary>
		///Define for EREA 
		///</summary>
		[Description("EREA ")]
		_0x4552 = 0x4552,
		///<summary>
		///Define for Entertainment Technology 
		///</summary>
		[Description("Entertainment Technology ")]
		_0x4554 = 0x4554,
		///<summary>
		///Define for Les Éclairages Lou Inc. 
		///</summary>
		[Description("Les Éclairages Lou Inc. ")]
		_0x4563 = 0x4563,
		///<summary>
		///Define for Element Labs Inc. 
		///</summary>
		[Description("Element Labs Inc. ")]
		_0x456C = 0x456C,
		///<summary>
		///Define for Flashlight/Ampco Holding 
		///</summary>
		[Description("Flashlight/Ampco Holding ")]
		_0x464C = 0x464C,
		///<summary>
		///Define for Goddard Design Co. 
		///</summary>
		[Description("Goddard Design Co. ")]
		_0x4744 = 0x4744,
		///<summary>
		///Define for GPE srl 
		///</summary>
		[Description("GPE srl ")]
		_0x4745 = 0x4745,
		///<summary>
		///Define for G-LEC Europe GmbH 
		///</summary>
		[Description("G-LEC Europe GmbH ")]
		_0x474C = 0x474C,
		///<summary>
		///Define for DES 
		///</summary>
		[Description("DES ")]
		_0x4750 = 0x4750,
		///<summary>
		///Define for Golden Sea Disco Light Manufacturer 
		///</summary>
		[Description("Golden Sea Disco Light Manufacturer ")]
		_0x4753 = 0x4753,
		///<summary>
		///Define for General Luminaire (Shanghai) Ltd. 
		///</summary>
		[Description("General Luminaire (Shanghai) Ltd. ")]
		_0x476C = 0x476C,
		///<summary>
		///Define for Horizon Control Inc. 
		///</summary>
		[Description("Horizon Control Inc. ")]
		_0x4843 = 0x4843,
		///<summary>
		///Define for HxDx 
		///</summary>
		[Description("HxDx ")]
		_0x4844 = 0x4844,
		///<summary>
		///Define for Howard Eaton Lighting Ltd. 
		///</summary>
		[Description("Howard Eaton Lighting Ltd. ")]
		_0x4845 = 0x4845,
		///<summary>
		///Define for HBE Lighting Systems 
		///</summary>
		[Description("HBE Lighting Systems ")]
		_0x484C = 0x484C,
		///<summary>
		///Define for Enfis Ltd 
		///</summary>
		[Description("Enfis Ltd ")]
		_0x4856 = 0x4856,
		///<summary>
		///Define for Rena Electronica B.V. 
		///</summary>
		[Description("Rena Electronica B.V. ")]
		_0x4881 = 0x4881,
		///<summary>
		///Define for inoage trade - Hertel, Pinzer, Wissmann GbR 
		///</summary>
		[Description("inoage trade - Hertel, Pinzer, Wissmann GbR ")]
		_0x4941 = 0x4941,
		///<summary>
		///Define for IBEX UK Limited 
		///</summary>
		[Description("IBEX UK Limited ")]
		_0x4942 = 0x4942,
		///<summary>
		///Define for Insta Elektro GmbH 
		///</summary>
		[Description("Insta Elektro GmbH ")]
		_0x4945 = 0x4945,
		///<summary>
		///Define for Ice House Productions 
		///</summary>
		[Description("Ice House Productions ")]
		_0x4948 = 0x4948,
		///<summary>
		///Define for I-Lum 
		///</summary>
		[Description("I-Lum ")]
		_0x494C = 0x494C,
		///<summary>
		///Define for Interactive Technologies, Inc. 
		///</summary>
		[Description("Interactive Technologies, Inc. ")]
		_0x494E = 0x494E,
		///<summary>
		///Define for Interesting Products, Inc. 
		///</summary>
		[Description("Interesting Products, Inc. ")]
		_0x4950 = 0x4950,
		///<summary>
		///Define for Invisible Rival Incorporated 
		///</summary>
		[Description("Invisible Rival Incorporated ")]
		_0x4952 = 0x4952,
		///<summary>
		///Define for Integrated System Technologies Ltd. 
		///</summary>
		[Description("Integrated System Technologies Ltd. ")]
		_0x4953 = 0x4953,
		///<summary>
		///Define for Integrated Theatre, Inc. 
		///</summary>
		[Description("Integrated Theatre, Inc. ")]
		_0x4954 = 0x4954,
		///<summary>
		///Define for Innovation Solutions Ltd. 
		///</summary>
		[Description("Innovation Solutions Ltd. ")]
		_0x4973 = 0x4973,
		///<summary>
		///Define for JANUS srl 
		///</summary>
		[Description("JANUS srl ")]
		_0x4A41 = 0x4A41,
		///<summary>
		///Define for JB-lighting GmbH 
		///</summary>
		[Description("JB-lighting GmbH ")]
		_0x4A42 = 0x4A42,
		///<summary>
		///Define for Johnsson Lighting Technologies AB 
		///</summary>
		[Description("Johnsson Lighting Technologies AB ")]
		_0x4A4C = 0x4A4C,
		///<summary>
		///Define for JSC 'MFG' 
		///</summary>
		[Description("JSC 'MFG' ")]
		_0x4A53 = 0x4A53,
		///<summary>
		///Define for James Thomas Engineering 
		///</summary>
		[Description("James Thomas Engineering ")]
		_0x4A54 = 0x4A54,
		///<summary>
		///Define for Beldalia Pty Ltd. 
		///</summary>
		[Description("Beldalia Pty Ltd. ")]
		_0x4A61 = 0x4A61,
		///<summary>
		///Define for KissBox 
		///</summary>
		[Description("KissBox ")]
		_0x4B42 = 0x4B42,
		///<summary>
		///Define for Kino Flo, Inc. 
		///</summary>
		[Description("Kino Flo, Inc. ")]
		_0x4B46 = 0x4B46,
		///<summary>
		///Define for KLH Electronics PLC 
		///</summary>
		[Description("KLH Electronics PLC ")]
		_0x4B4C = 0x4B4C,
		///<summary>
		///Define for KMX Inc. 
		///</summary>
		[Description("KMX Inc. ")]
		_0x4B4D = 0x4B4D,
		///<summary>
		///Define for kuwatec, Inc. 
		///</summary>
		[Description("kuwatec, Inc. ")]
		_0x4B55 = 0x4B55,
		///<summary>
		///Define for LaserAnimation Sollinger GmbH 
		///</summary>
		[Description("LaserAnimation Sollinger GmbH ")]
		_0x4C41 = 0x4C41,
		///<summary>
		///Define for Leviton Manufacturing Co., Inc. 
		///</summary>
		[Description("Leviton Manufacturing Co., Inc. ")]
		_0x4C45 = 0x4C45,
		///<summary>
		///Define for LUMINEX Lighting Control Equipment bvba 
		///</summary>
		[Description("LUMINEX Lighting Control Equipment bvba ")]
		_0x4C4C = 0x4C4C,
		///<summary>
		///Define for Lemaitre Special Effects Inc 
		///</summary>
		[Description("Lemaitre Special Effects Inc ")]
		_0x4C4D = 0x4C4D,
		///<summary>
		///Define for LightProcessor Ltd 
		///</summary>
		[Description("LightProcessor Ltd ")]
		_0x4C50 = 0x4C50,
		///<summary>
		///Define for High End Systems Inc. 
		///</summary>
		[Description("High End Systems Inc. ")]
		_0x4C52 = 0x4C52,
		///<summary>
		///Define for Licht-, Steuer- und Schaltanlagenbau GmbH (LSS GmbH) 
		///</summary>
		[Description("Licht-, Steuer- und Schaltanlagenbau GmbH (LSS GmbH) ")]
		_0x4C53 = 0x4C53,
		///<summary>
		///Define for Licht-Technik 
		///</summary>
		[Description("Licht-Technik ")]
		_0x4C54 = 0x4C54,
		///<summary>
		///Define for LumenRadio AB 
		///</summary>
		[Description("LumenRadio AB ")]
		_0x4C55 = 0x4C55,
		///<summary>
		///Define for LEDValley Technologies Sdn Bhd 
		///</summary>
		[Description("LEDValley Technologies Sdn Bhd ")]
		_0x4C56 = 0x4C56,
		///<summary>
		///Define for LightWild LC 
		///</summary>
		[Description("LightWild LC ")]
		_0x4C57 = 0x4C57,
		///<summary>
		///Define for Lex Products Corp. 
		///</summary>
		[Description("Lex Products Corp. ")]
		_0x4C58 = 0x4C58,
		///<summary>
		///Define for Laser Technology Ltd. 
		///</summary>
		[Description("Laser Technology Ltd. ")]
		_0x4C59 = 0x4C59,
		///<summary>
		///Define for LightMinded Industries, Inc. 
		///</summary>
		[Description("LightMinded Industries, Inc. ")]
		_0x4C5A = 0x4C5A,
		///<summary>
		///Define for LightLife, Gesellschaft für audiovisuelle Erlebnisse mbH 
		///</summary>
		[Description("LightLife, Gesellschaft für audiovisuelle Erlebnisse mbH ")]
		_0x4C5B = 0x4C5B,
		///<summary>
		///Define for LED Team 
		///</summary>
		[Description("LED Team ")]
		_0x4C64 = 0x4C64,
		///<summary>
		///Define for Legargeant and Associates 
		///</summary>
		[Description("Legargeant and Associates ")]
		_0x4C65 = 0x4C65,
		///<summary>
		///Define for LIGHTOLIER 
		///</summary>
		[Description("LIGHTOLIER ")]
		_0x4C69 = 0x4C69,
		///<summary>
		///Define for Lampo Lighting Designers 
		///</summary>
		[Description("Lampo Lighting Designers ")]
		_0x4C6C = 0x4C6C,
		///<summary>
		///Define for LSC Lighting Systems (Aust) Pty. Ltd. 
		///</summary>
		[Description("LSC Lighting Systems (Aust) Pty. Ltd. ")]
		_0x4C73 = 0x4C73,
		///<summary>
		///Define for LED Company s.r.o. 
		///</summary>
		[Description("LED Company s.r.o. ")]
		_0x4CE5 = 0x4CE5,
		///<summary>
		///Define for MA Lighting Technology GmbH 
		///</summary>
		[Description("MA Lighting Technology GmbH ")]
		_0x4D41 = 0x4D41,
		///<summary>
		///Define for LAN Systems--Midibox project 
		///</summary>
		[Description("LAN Systems--Midibox project ")]
		_0x4D42 = 0x4D42,
		///<summary>
		///Define for Les Générateurs de brouillard MDG Fog Generators Ltd. 
		///</summary>
		[Description("Les Générateurs de brouillard MDG Fog Generators Ltd. ")]
		_0x4D44 = 0x4D44,
		///<summary>
		///Define for Mode Lighting (UK) Ltd. 
		///</summary>
		[Description("Mode Lighting (UK) Ltd. ")]
		_0x4D4C = 0x4D4C,
		///<summary>
		///Define for Martin Professional A/S 
		///</summary>
		[Description("Martin Professional A/S ")]
		_0x4D50 = 0x4D50,
		///<summary>
		///Define for medien technik cords 
		///</summary>
		[Description("medien technik cords ")]
		_0x4D54 = 0x4D54,
		///<summary>
		///Define for Avolites Ltd. 
		///</summary>
		[Description("Avolites Ltd. ")]
		_0x4D56 = 0x4D56,
		///<summary>
		///Define for MX design 
		///</summary>
		[Description("MX design ")]
		_0x4D58 = 0x4D58,
		///<summary>
		///Define for MARTINI S.p.A. 
		///</summary>
		[Description("MARTINI S.p.A. ")]
		_0x4D61 = 0x4D61,
		///<summary>
		///Define for Müller Elektronik 
		///</summary>
		[Description("Müller Elektronik ")]
		_0x4D75 = 0x4D75,
		///<summary>
		///Define for Company NA 
		///</summary>
		[Description("Company NA ")]
		_0x4E41 = 0x4E41,
		///<summary>
		///Define for NJD Electronics 
		///</summary>
		[Description("NJD Electronics ")]
		_0x4E4A = 0x4E4A,
		///<summary>
		///Define for NOVALIGHT S.r.l. 
		///</summary>
		[Description("NOVALIGHT S.r.l. ")]
		_0x4E4C = 0x4E4C,
		///<summary>
		///Define for AIM Northwest 
		///</summary>
		[Description("AIM Northwest ")]
		_0x4E57 = 0x4E57,
		///<summary>
		///Define for Niko 
		///</summary>
		[Description("Niko ")]
		_0x4E69 = 0x4E69,
		///<summary>
		///Define for Oase GmbH 
		///</summary>
		[Description("Oase GmbH ")]
		_0x4F41 = 0x4F41,
		///<summary>
		///Define for DDS Elettronica 
		///</summary>
		[Description("DDS Elettronica ")]
		_0x4F4C = 0x4F4C,
		///<summary>
		///Define for Outsight Pty Ltd. 
		///</summary>
		[Description("Outsight Pty Ltd. ")]
		_0x4F75 = 0x4F75,
		///<summary>
		///Define for Pathway Connectivity Inc. 
		///</summary>
		[Description("Pathway Connectivity Inc. ")]
		_0x5043 = 0x5043,
		///<summary>
		///Define for Peperoni Lighting-Solutions 
		///</summary>
		[Description("Peperoni Lighting-Solutions ")]
		_0x504C = 0x504C,
		///<summary>
		///Define for Production Resource Group 
		///</summary>
		[Description("Production Resource Group ")]
		_0x5052 = 0x5052,
		///<summary>
		///Define for PXM s.c. 
		///</summary>
		[Description("PXM s.c. ")]
		_0x5058 = 0x5058,
		///<summary>
		///Define for LED, Inc. 
		///</summary>
		[Description("LED, Inc. ")]
		_0x5062 = 0x5062,
		///<summary>
		///Define for Peradise 
		///</summary>
		[Description("Peradise ")]
		_0x5065 = 0x5065,
		///<summary>
		///Define for Pfannenberg GmbH 
		///</summary>
		[Description("Pfannenberg GmbH ")]
		_0x5066 = 0x5066,
		///<summary>
		///Define for Philips Lighting BV 
		///</summary>
		[Description("Philips Lighting BV ")]
		_0x5068 = 0x5068,
		///<summary>
		///Define for Pulsar Light of Cambridge Ltd. 
		///</summary>
		[Description("Pulsar Light of Cambridge Ltd. ")]
		_0x5075 = 0x5075,
		///<summary>
		///Define for DJPOWER ELECTRONIC STAGE LIGHTING FIXTURE FACTORY (GUANGZHOU) 
		///</summary>
		[Description("DJPOWER ELECTRONIC STAGE LIGHTING FIXTURE FACTORY (GUANGZHOU) ")]
		_0x512D = 0x512D,
		///<summary>
		///Define for JAP Optoelectronic Ltd. 
		///</summary>
		[Description("JAP Optoelectronic Ltd. ")]
		_0x5149 = 0x5149,
		///<summary>
		///Define for QMAXZ lighting 
		///</summary>
		[Description("QMAXZ lighting ")]
		_0x514D = 0x514D,
		///<summary>
		///Define for QuickSilver Controls, Inc. 
		///</summary>
		[Description("QuickSilver Controls, Inc. ")]
		_0x5153 = 0x5153,
		///<summary>
		///Define for Quicklights 
		///</summary>
		[Description("Quicklights ")]
		_0x516C = 0x516C,
		///<summary>
		///Define for Radical Lighting Ltd. 
		///</summary>
		[Description("Radical Lighting Ltd. ")]
		_0x524C = 0x524C,
		///<summary>
		///Define for RUIZ TECH 
		///</summary>
		[Description("RUIZ TECH ")]
		_0x524D = 0x524D,
		///<summary>
		///Define for RNC Systems Inc. 
		///</summary>
		[Description("RNC Systems Inc. ")]
		_0x524E = 0x524E,
		///<summary>
		///Define for RoscoLab Ltd 
		///</summary>
		[Description("RoscoLab Ltd ")]
		_0x5252 = 0x5252,
		///<summary>
		///Define for Robe Show Lighting s.r.o. 
		///</summary>
		[Description("Robe Show Lighting s.r.o. ")]
		_0x5253 = 0x5253,
		///<summary>
		///Define for Stage Technologies Limited 
		///</summary>
		[Description("Stage Technologies Limited ")]
		_0x5341 = 0x5341,
		///<summary>
		///Define for Industrias Sola Basic S.A. de C.V. 
		///</summary>
		[Description("Industrias Sola Basic S.A. de C.V. ")]
		_0x5342 = 0x5342,
		///<summary>
		///Define for Ocean Optics Inc. 
		///</summary>
		[Description("Ocean Optics Inc. ")]
		_0x5343 = 0x5343,
		///<summary>
		///Define for Stardraw.com Ltd. 
		///</summary>
		[Description("Stardraw.com Ltd. ")]
		_0x5344 = 0x5344,
		///<summary>
		///Define for Selador 
		///</summary>
		[Description("Selador ")]
		_0x5345 = 0x5345,
		///<summary>
		///Define for Synthe FX, LLC 
		///</summary>
		[Description("Synthe FX, LLC ")]
		_0x5346 = 0x5346,
		///<summary>
		///Define for SGM Technology For Lighting SPA 
		///</summary>
		[Description("SGM Technology For Lighting SPA ")]
		_0x5347 = 0x5347,
		///<summary>
		///Define for Schréder 
		///</summary>
		[Description("Schréder ")]
		_0x5348 = 0x5348,
		///<summary>
		///Define for Soundsculpture Incorporated 
		///</summary>
		[Description("Soundsculpture Incorporated ")]
		_0x5349 = 0x5349,
		///<summary>
		///Define for SK-Software 
		///</summary>
		[Description("SK-Software ")]
		_0x534B = 0x534B,
		///<summary>
		///Define for SOUNDLIGHT 
		///</summary>
		[Description("SOUNDLIGHT ")]
		_0x534C = 0x534C,
		///<summary>
		///Define for Sand Network Systems 
		///</summary>
		[Description("Sand Network Systems ")]
		_0x534E = 0x534E,
		///<summary>
		///Define for Stagetronics Ltda 
		///</summary>
		[Description("Stagetronics Ltda ")]
		_0x5354 = 0x5354,
		///<summary>
		///Define for OOO SAMLIGHT 
		///</summary>
		[Description("OOO SAMLIGHT ")]
		_0x5356 = 0x5356,
		///<summary>
		///Define for SpaceCannon vH 
		///</summary>
		[Description("SpaceCannon vH ")]
		_0x5363 = 0x5363,
		///<summary>
		///Define for ShowCAD Control Systems Ltd. 
		///</summary>
		[Description("ShowCAD Control Systems Ltd. ")]
		_0x5368 = 0x5368,
		///<summary>
		///Define for StageLine Electronic 
		///</summary>
		[Description("StageLine Electronic ")]
		_0x536C = 0x536C,
		///<summary>
		///Define for Spectrum Manufacturing Inc. 
		///</summary>
		[Description("Spectrum Manufacturing Inc. ")]
		_0x5370 = 0x5370,
		///<summary>
		///Define for STG-Beikirch Industrieelektronik + Sicherheitstechnik GmbH & Co. KG 
		///</summary>
		[Description("STG-Beikirch Industrieelektronik + Sicherheitstechnik GmbH & Co. KG ")]
		_0x5374 = 0x5374,
		///<summary>
		///Define for SV-wtu eU 
		///</summary>
		[Description("SV-wtu eU ")]
		_0x5376 = 0x5376,
		///<summary>
		///Define for SWISSON AG 
		///</summary>
		[Description("SWISSON AG ")]
		_0x5377 = 0x5377,
		///<summary>
		///Define for Simon Tech 
		///</summary>
		[Description("Simon Tech ")]
		_0x53A8 = 0x53A8,
		///<summary>
		///Define for TecArt  Lighting  
		///</summary>
		[Description("TecArt  Lighting  ")]
		_0x5441 = 0x5441,
		///<summary>
		///Define for Technographic Displays Ltd. 
		///</summary>
		[Description("Technographic Displays Ltd. ")]
		_0x5444 = 0x5444,
		///<summary>
		///Define for TESI Elettronica srl 
		///</summary>
		[Description("TESI Elettronica srl ")]
		_0x5445 = 0x5445,
		///<summary>
		///Define for Tempest Lighting Inc. 
		///</summary>
		[Description("Tempest Lighting Inc. ")]
		_0x544C = 0x544C,
		///<summary>
		///Define for TalentStorm Enterprises, Inc. 
		///</summary>
		[Description("TalentStorm Enterprises, Inc. ")]
		_0x5453 = 0x5453,
		///<summary>
		///Define for TamaTech Labo Company Ltd, 
		///</summary>
		[Description("TamaTech Labo Company Ltd, ")]
		_0x5454 = 0x5454,
		///<summary>
		///Define for Martin Sukale Medientechnik GbR 
		///</summary>
		[Description("Martin Sukale Medientechnik GbR ")]
		_0x5555 = 0x5555,
		///<summary>
		///Define for Vari-Lite, Inc. 
		///</summary>
		[Description("Vari-Lite, Inc. ")]
		_0x564C = 0x564C,
		///<summary>
		///Define for Vision Quest Lighting Inc. 
		///</summary>
		[Description("Vision Quest Lighting Inc. ")]
		_0x5651 = 0x5651,
		///<summary>
		///Define for Viso Systems Aps 
		///</summary>
		[Description("Viso Systems Aps ")]
		_0x5653 = 0x5653,
		///<summary>
		///Define for W-DEV 
		///</summary>
		[Description("W-DEV ")]
		_0x5744 = 0x5744,
		///<summary>
		///Define for Wildfire, Inc. 
		///</summary>
		[Description("Wildfire, Inc. ")]
		_0x5746 = 0x5746,
		///<summary>
		///Define for Wireless Solution Sweden AB 
		///</summary>
		[Description("Wireless Solution Sweden AB ")]
		_0x5753 = 0x5753,
		///<summary>
		///Define for Wybron, Inc. 
		///</summary>
		[Description("Wybron, Inc. ")]
		_0x5759 = 0x5759,
		///<summary>
		///Define for Xtraordinary Musical Accolade Systems 
		///</summary>
		[Description("Xtraordinary Musical Accolade Systems ")]
		_0x584D = 0x584D,
		///<summary>
		///Define for XENON ARCHITECTURAL LIGHTING 
		///</summary>
		[Description("XENON ARCHITECTURAL LIGHTING ")]
		_0x5865 = 0x5865,
		///<summary>
		///Define for Plsao Optoelectronics Technology Co., Ltd. 
		///</summary>
		[Description("Plsao Optoelectronics Technology Co., Ltd. ")]
		_0x5888 = 0x5888,
		///<summary>
		///Define for Alektra AB 
		///</summary>
		[Description("Alektra AB ")]
		_0x614C = 0x614C,
		///<summary>
		///Define for Apollo Design Technology, Inc 
		///</summary>
		[Description("Apollo Design Technology, Inc ")]
		_0x6164 = 0x6164,
		///<summary>
		///Define for Advanced Lighting Systems 
		///</summary>
		[Description("Advanced Lighting Systems ")]
		_0x616C = 0x616C,
		///<summary>
		///Define for CDS advanced technology bv 
		///</summary>
		[Description("CDS advanced technology bv ")]
		_0x6364 = 0x6364,
		///<summary>
		///Define for Digilin Australia 
		///</summary>
		[Description("Digilin Australia ")]
		_0x6461 = 0x6461,
		///<summary>
		///Define for Dangeross Design 
		///</summary>
		[Description("Dangeross Design ")]
		_0x6464 = 0x6464,
		///<summary>
		///Define for eldoLED BV 
		///</summary>
		[Description("eldoLED BV ")]
		_0x646F = 0x646F,
		///<summary>
		///Define for eBrain GmbH 
		///</summary>
		[Description("eBrain GmbH ")]
		_0x6542 = 0x6542,
		///<summary>
		///Define for euroGenie 
		///</summary>
		[Description("euroGenie ")]
		_0x6547 = 0x6547,
		///<summary>
		///Define for ELC lighting 
		///</summary>
		[Description("ELC lighting ")]
		_0x656C = 0x656C,
		///<summary>
		///Define for Environmental Lighting Solutions 
		///</summary>
		[Description("Environmental Lighting Solutions ")]
		_0x6573 = 0x6573,
		///<summary>
		///Define for Electronic Theatre Controls, Inc. 
		///</summary>
		[Description("Electronic Theatre Controls, Inc. ")]
		_0x6574 = 0x6574,
		///<summary>
		///Define for eventa Aktiengesellschaft 
		///</summary>
		[Description("eventa Aktiengesellschaft ")]
		_0x6576 = 0x6576,
		///<summary>
		///Define for Freescale Semiconductor U.K. Ltd. 
		///</summary>
		[Description("Freescale Semiconductor U.K. Ltd. ")]
		_0x6673 = 0x6673,
		///<summary>
		///Define for GLP German Light Products GmbH 
		///</summary>
		[Description("GLP German Light Products GmbH ")]
		_0x676C = 0x676C,
		///<summary>
		///Define for ChamberPlus Co., Ltd 
		///</summary>
		[Description("ChamberPlus Co., Ltd ")]
		_0x6816 = 0x6816,
		///<summary>
		///Define for James Embedded Systems Engineering (JESE Ltd) 
		///</summary>
		[Description("James Embedded Systems Engineering (JESE Ltd) ")]
		_0x6864 = 0x6864,
		///<summary>
		///Define for Hubbell Entertainment, Inc. 
		///</summary>
		[Description("Hubbell Entertainment, Inc. ")]
		_0x6865 = 0x6865,
		///<summary>
		///Define for iLight Technologies Inc 
		///</summary>
		[Description("iLight Technologies Inc ")]
		_0x694C = 0x694C,
		///<summary>
		///Define for Ittermann electronic GmbH 
		///</summary>
		[Description("Ittermann electronic GmbH ")]
		_0x6974 = 0x6974,
		///<summary>
		///Define for JPK Systems Limited 
		///</summary>
		[Description("JPK Systems Limited ")]
		_0x6A6B = 0x6A6B,
		///<summary>
		///Define for Key Delfin 
		///</summary>
		[Description("Key Delfin ")]
		_0x6B64 = 0x6B64,
		///<summary>
		///Define for Zumtobel Lighting GmbH 
		///</summary>
		[Description("Zumtobel Lighting GmbH ")]
		_0x6C6D = 0x6C6D,
		///<summary>
		///Define for MAL Effekt-Technik GmbH 
		///</summary>
		[Description("MAL Effekt-Technik GmbH ")]
		_0x6D61 = 0x6D61,
		///<summary>
		///Define for MBN GmbH 
		///</summary>
		[Description("MBN GmbH ")]
		_0x6D62 = 0x6D62,
		///<summary>
		///Define for Pharos Architectural Controls 
		///</summary>
		[Description("Pharos Architectural Controls ")]
		_0x7068 = 0x7068,
		///<summary>
		///Define for Pr-Lighting Ltd. 
		///</summary>
		[Description("Pr-Lighting Ltd. ")]
		_0x7072 = 0x7072,
		///<summary>
		///Define for PixelRange Inc. 
		///</summary>
		[Description("PixelRange Inc. ")]
		_0x7078 = 0x7078,
		///<summary>
		///Define for Sean Christopher FX 
		///</summary>
		[Description("Sean Christopher FX ")]
		_0x7363 = 0x7363,
		///<summary>
		///Define for Strand Lighting Ltd. 
		///</summary>
		[Description("Strand Lighting Ltd. ")]
		_0x736C = 0x736C,
		///<summary>
		///Define for WET 
		///</summary>
		[Description("WET ")]
		_0x7764 = 0x7764,
		///<summary>
		///Define for XLN-t bvba 
		///</summary>
		[Description("XLN-t bvba ")]
		_0x786C = 0x786C,
		///<summary>
		///Define for Open Lighting 
		///</summary>
		[Description("Open Lighting ")]
		_0x7A70 = 0x7A70,
		///<summary>
		///Define for ESTA 
		///</summary>
		[Description("ESTA ")]
		_0xFFFF = 0xFFFF,
	}
}
