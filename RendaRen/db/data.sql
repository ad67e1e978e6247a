-- RendaRen reference data (PostgreSQL): postcodes, car brands/models/types, product groups.
-- No users or listings: those are made through the app.

INSERT INTO tPostaKodlari (PostaKodu, Ilce, Sehir, Lat, Lng) VALUES
    ('10115', 'Mitte',            'Berlin', '52.5323', '13.3846'),
    ('10178', 'Berlin',           'Berlin', '52.5234743092278', '13.4122033308763'),
    ('10243', 'Friedrichshain',   'Berlin', '52.5126', '13.4395'),
    ('10405', 'Prenzlauer Berg',  'Berlin', '52.5335', '13.4256'),
    ('10585', 'Charlottenburg',   'Berlin', '52.5145', '13.3036'),
    ('10961', 'Kreuzberg',        'Berlin', '52.4929', '13.3953'),
    ('12043', 'Neukölln',         'Berlin', '52.4811', '13.4352'),
    ('13353', 'Wedding',          'Berlin', '52.5424', '13.3505');

INSERT INTO tAracMarkalari (Marka, Model, Tip, HSNTSN, Icon) VALUES
    ('Volkswagen',    'Golf',     '1.4 TSI',  '0603|BJN', ''),
    ('Volkswagen',    'Golf',     '2.0 TDI',  '0603|BKC', ''),
    ('Volkswagen',    'Passat',   '1.8 TSI',  '0603|BNT', ''),
    ('Volkswagen',    'Passat',   '2.0 TDI',  '0603|BNV', ''),
    ('BMW',           '3er',      '320d',     '0005|CEP', ''),
    ('BMW',           '3er',      '330i',     '0005|CER', ''),
    ('BMW',           '5er',      '520d',     '0005|BWP', ''),
    ('BMW',           '5er',      '530i',     '0005|BWR', ''),
    ('Mercedes-Benz', 'C-Klasse', 'C 200',    '1313|AMA', ''),
    ('Mercedes-Benz', 'C-Klasse', 'C 220 d',  '1313|AMC', ''),
    ('Mercedes-Benz', 'E-Klasse', 'E 200',    '1313|BLA', ''),
    ('Mercedes-Benz', 'E-Klasse', 'E 220 d',  '1313|BLC', ''),
    ('Opel',          'Astra',    '1.4 Turbo','0035|BHR', ''),
    ('Opel',          'Astra',    '1.6 CDTI', '0035|BHT', ''),
    ('Opel',          'Corsa',    '1.2',      '0035|AZP', ''),
    ('Opel',          'Corsa',    '1.4',      '0035|AZR', '');

INSERT INTO tUrunGruplari (Grup1, Grup2) VALUES
    ('Bremsanlage', 'Bremsbeläge'),
    ('Bremsanlage', 'Bremsscheiben'),
    ('Karosserie',  'Scheinwerfer'),
    ('Karosserie',  'Spiegel'),
    ('Karosserie',  'Stoßstangen'),
    ('Motor',       'Ölfilter'),
    ('Motor',       'Zahnriemen'),
    ('Motor',       'Zündkerzen');
